using UnityEngine;

namespace UI.Arsenal
{
    /// <summary>
    /// Arsenal page of the lobby, opened by SelectCharacterScreen in place of the main page.
    /// </summary>
    public class ArsenalView : MonoBehaviour
    {
    }
}
