using UnityEngine;

namespace Doodle
{
    /// <summary>
    /// Base of pop-up windows (UIWindowType.Dialog) that UIManagerBase queues: Escape dismisses the top one.
    /// </summary>
    public abstract class Dialog : UIWindowBase
    {
        public override void HandleKeyUp(KeyCode keyCode)
        {
            if (keyCode == KeyCode.Escape)
            {
                UIManagerBase.Instance.DismissDialog(Key());
            }
        }
    }
}
