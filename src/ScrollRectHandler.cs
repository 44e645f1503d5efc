using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LuaInterface;

 

/// <summary>
/// Calls a Lua function when a drag ends with the list at or past its bottom edge.
/// </summary>
public class ScrollRectHandler : MonoBehaviour, IEventSystemHandler, IEndDragHandler
{
    public ScrollRect ScrollRectcomp;
    LuaFunction dragFun = null;

    public void Init(LuaFunction function)
    {
        dragFun = function;
    }

    public void OnEndDrag(PointerEventData data)
    {
        // In a ScrollRect, 0 is the bottom and overscrolling goes below 0.
        if (ScrollRectcomp.verticalNormalizedPosition == 0.0f || ScrollRectcomp.verticalNormalizedPosition < 0.0f)
        {
            if (dragFun != null)
                dragFun.Call();
        }
    }
    public void ContentMoveBottom()
    {
        ScrollRectcomp.verticalNormalizedPosition = 0.0f;
    }
    private void OnDestroy()
    {
        // This removes every runtime listener on the ScrollRect, not only this component's.
        ScrollRectcomp.onValueChanged.RemoveAllListeners();
        dragFun = null;
    }



    
}
