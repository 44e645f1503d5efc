/*
 * Provides static helpers through which Lua drives UI components on GameObjects. For a null
 * GameObject, the setters do nothing and the getters return 0. Most helpers also do nothing or
 * return 0 when the component is missing. Event helpers wrap a LuaFunction in a listener and clear
 * runtime listeners first, so each call replaces the earlier handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LuaInterface;


public class UnityWrap {
    public UnityWrap(){
    }

    public static void UnloadUnusedAssets(){
        UnityEngine.Resources.UnloadUnusedAssets();
    }
    public static void ClearCachedSprites()
    {
        CachedSpriteMgr.Clear();
    }

    /// <summary>
    /// A null GameObject returns silently, but a null function is logged as an error.
    /// </summary>
    public static void SetButtonClickHandle(GameObject go, LuaFunction function) {
        if (go == null){
            return ;
        }

        if(function == null){
            Debug.LogError("Set nil to button component in gameObject " + go.name);
            return ;
        }

        Button comp = go.GetComponent<Button>();
        if(comp == null){
            return;
        }
        // Without this, each call would add another listener and one click would run every
        // function set so far.
        comp.onClick.RemoveAllListeners();
        comp.onClick.AddListener(() => { function.Call(); });
    }

    public static void SetTextContent(GameObject go, string text, int fontSize)
    {
        if (go == null) {
            return;
        }

        if (text == null) {
            Debug.LogError("Set nil to text component in gameObject " + go.name);
            return;
        }
        Text comp = go.GetComponent<Text>();
        comp.text = text;
        // A fontSize of 0 keeps the component's current size.
        if (fontSize != 0)
        {
            comp.fontSize = fontSize;
        }
    }

    public static void SetImageFillAmount(GameObject go, float value)
    {
        if (go == null)
        {
            return;
        }

        Image comp = go.GetComponent<Image>();
        if (comp == null)
        {
            return;
        }
        // Out-of-range values are clamped, so 1.3 fills fully and -0.2 fills nothing.
        comp.fillAmount = Mathf.Clamp(value, 0.0f, 1.0f);
    }

    public static void SetSliderMaxValue(GameObject go, float value)
    {
        if (go == null)
        {
            return;
        }

        Slider comp = go.GetComponent<Slider>();
        if (comp == null)
        {
            return;
        }
        comp.maxValue = value;
    }

    public static void SetSliderMinValue(GameObject go, float value)
    {
        if (go == null)
        {
            return;
        }

        Slider comp = go.GetComponent<Slider>();
        if (comp == null)
        {
            return;
        }
        comp.minValue = value;
    }

    public static void SetSliderValue(GameObject go, float value)
    {
        if (go == null)
        {
            return;
        }

        Slider comp = go.GetComponent<Slider>();
        if (comp == null)
        {
            return;
        }
        comp.value = value;
    }

    public static void SetSliderOnValueChanged(GameObject go, LuaFunction function)
    {
        if (go == null || function == null)
        {
            return;
        }

        Slider comp = go.GetComponent<Slider>();
        if (comp == null)
        {
            return;
        }
        comp.onValueChanged.RemoveAllListeners();
        // The slider's current value is passed as a double; it equals the listener's argument a.
        comp.onValueChanged.AddListener((float a) => { function.Call((double)comp.value); });
    }

    public static float GetSliderValue(GameObject go)
    {
        if (go == null)
        {
            // A missing object and a slider really at 0 give the same result.
            return 0;
        }

        Slider comp = go.GetComponent<Slider>();
        if (comp == null)
        {
            return 0;
        }
        return comp.value;
    }

    public static float GetSliderMinValue(GameObject go)
    {
        if (go == null)
        {
            return 0;
        }

        Slider comp = go.GetComponent<Slider>();
        if (comp == null)
        {
            return 0;
        }
        return comp.minValue;
    }

    public static float GetSliderMaxValue(GameObject go)
    {
        if (go == null)
        {
            return 0;
        }

        Slider comp = go.GetComponent<Slider>();
        if (comp == null)
        {
            return 0;
        }
        return comp.maxValue;
    }
}
