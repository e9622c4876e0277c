using UnityEngine;

namespace UI.Social
{
    /// <summary>
    /// Social panel of the lobby, opened and closed by SelectCharacterScreen.
    /// </summary>
    public class SocialDlg : MonoBehaviour
    {
    }
}
