using UnityEngine;

/// <summary>
/// The start of the game in the scene SceneLogin: creates the Lua state, registers the wraps, runs
/// main.lua, then hands the network's messages to Lua every frame.
/// </summary>
public class GameMain : MonoBehaviour
{
    LuaScriptMgr luaMgr = null;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        luaMgr = new LuaScriptMgr();
        LuaHelperWrap.Register(luaMgr.L);
        DelegateFactoryWrap.Register(luaMgr.L);
        AbstractEventDataWrap.Register(luaMgr.L);
        GridLayoutGroup_ConstraintWrap.Register(luaMgr.L);
        ResourceMgr.LoadLuaFile("main.lua");
    }

    void Update()
    {
        NetConnMgr.TakeMsg();
    }
}
