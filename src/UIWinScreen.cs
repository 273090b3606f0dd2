/*
 * Exposes public handlers for the win screen's main-menu and continue buttons.
 */
using UnityEngine;

public class UIWinScreen : MonoBehaviour
{
    public void OnMainMenuButtonClicked()
    {

    }

    public void OnContinueButtonClicked()
    {

    }
}
