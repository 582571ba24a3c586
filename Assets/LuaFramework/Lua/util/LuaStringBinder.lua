-- Text for TextBinder: GetLang(self, textID) gives the string for the id, or nil to keep the label's text.
local LuaStringBinder = {}

LuaStringBinder.strings = {}

function LuaStringBinder:GetLang(textID)
    return self.strings[textID]
end

return LuaStringBinder
