-- Socket messages from C#: SocketCommand calls dispatch(key, buffer).
local network = {}

function network.dispatch(key, buffer)
    print("network.dispatch: " .. tostring(key))
end

return network
