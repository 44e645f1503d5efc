-- The example game script: packed as main.lua into server-data/patches/patch_1.7z.
GameScene = {}
function GameScene.OnEvent(scene, event)
    print("scene " .. scene .. ": " .. event)
end

function NetHandleMsg(head, headLen, body, bodyLen)
    print("game server answered: " .. head .. " " .. body)
    LuaHelper.SendConndNetData(3, "", "")
end

print("main.lua runs on " .. LuaHelper.GetOsType() .. " at " .. LuaHelper.GetCurrentTime(math.floor(LuaHelper.CurrentSecondsSinceEpoch())))
LuaHelper.CheckIfHasUpdate(function(hasUpdate)
    print("newer patch served: " .. tostring(hasUpdate))
end)
LuaHelper.StartLogin("127.0.0.1", 7052, function(connected)
    print("logged in: " .. tostring(connected))
    if connected then
        LuaHelper.SendNetData("hello", "game server")
    end
end)
