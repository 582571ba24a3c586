-- Shop callbacks from C#: PlayVerification calls PurchaseFail() when a purchase fails.
local ShopOnClick = {}

function ShopOnClick.PurchaseFail()
    print("ShopOnClick.PurchaseFail")
end

return ShopOnClick
