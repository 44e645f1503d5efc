/*
 * Lets Lua ask, on mobile platforms only, whether the version server offers patches beyond the
 * installed version, calling the given function with true or false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using LuaInterface;

public class UpdateChecker
{
    public static IEnumerator CheckAsync(LuaFunction function)
    {
        bool hasUpdate = false;
        if (Application.isMobilePlatform) 
        {
            string url = SceneLaunch.GetPatchListUrl(GameVersion.GetInstalledPatchVersion());
            var www = new WWW(url);
            yield return www;
            string text = www.text;
            www.Dispose();

            if (!string.IsNullOrEmpty(text) && SceneLaunch.IsJson(text))
            {
                var svrPatchCfg = JsonMapper.ToObject<SvrPatchCfg>(text);
                // Any status but newest counts as an update; a failed or non-JSON reply leaves
                // false.
                hasUpdate = (svrPatchCfg.status != SvrStatusType.newest);
            }
        }
        function.Call(hasUpdate);
    }
}
