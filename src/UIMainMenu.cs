using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shows the panel of the current menu state and hides the others; buttons change the state or
/// start a level of the campaign.
/// </summary>
public class UIMainMenu : MonoBehaviour
{
    public enum MenuState
    {
        Main,
        FreeplaySelection,
        Credits
    }

    public struct OnMainMenuStateChangedEventArgs
    {
        public MenuState OldState;
        public MenuState NewState;
    }

    public SerializedDictionary<MenuState, UIHideableElement> panels = new SerializedDictionary<MenuState, UIHideableElement>();
    public BGMSetter menuBGMSetter;
    public UnityEvent<OnMainMenuStateChangedEventArgs> onMainMenuStateChanged = new UnityEvent<OnMainMenuStateChangedEventArgs>();

    private MenuState currentState;

    private void Start()
    {
        ShowCurrentPanel();
        ResetMainMenuMusic();
    }

    /// <summary>
    /// Takes the state as a number, as a button's click event passes it.
    /// </summary>
    public void SetMenuState(int state)
    {
        MenuState oldState = currentState;
        currentState = (MenuState)state;
        ShowCurrentPanel();
        onMainMenuStateChanged?.Invoke(new OnMainMenuStateChangedEventArgs() { OldState = oldState, NewState = currentState });
    }

    public void PlayLevel(int index)
    {
        GameManager.Instance.LoadLevel(GameManager.Instance.levelDatabase.levels[index]);
    }

    public void ResetMainMenuMusic()
    {
        menuBGMSetter.SetBGM();
    }

    private void ShowCurrentPanel()
    {
        foreach (var panel in panels)
        {
            if (panel.Key == currentState)
                panel.Value.Show();
            else
                panel.Value.Hide();
        }
    }
}
