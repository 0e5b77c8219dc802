using UnityEngine;

namespace Doodle
{
    /// <summary>
    /// Component that UIManagerBase requires on its object ([RequireComponent]); it carries no state of its own.
    /// </summary>
    public class UIEventManager : MonoBehaviour
    {
    }
}
