-- Loaded and run by GameStartCommand once the game has started.
print("init.lua: Lua started")
