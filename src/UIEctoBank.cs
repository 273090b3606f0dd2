/*
 * Holds the player's ecto count for the current level and shows it by formatting the label's
 * original text with the count. The count starts at the level's starting value without raising an
 * event. Later changes through CurrentEcto, income or spending refresh the label and raise
 * onEctoValueChanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class UIEctoBank : MonoBehaviour
{
    public static UIEctoBank Instance { get; private set; }

    public TextMeshProUGUI text;
    public Image sprite;
    public UnityEvent onEctoValueChanged = new();
    public UnityEvent onEctoIncome = new();

    private string baseText = "";
    private int currentEcto = 0;

    public int CurrentEcto
    {
        get => currentEcto;
        set
        {
            currentEcto = value;
            UpdateUI();
            onEctoValueChanged?.Invoke();
        }
    }
    
    private void Awake()
    {
        // The authored label text becomes the format string, so the count shows where it contains
        // {0}.
        baseText = text.text;
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Start()
    {
        currentEcto = GameManager.Instance.CurrentLevelData.startingEcto;
        UpdateUI();
    }

    public void NotifyEctoIncome(int value)
    {
        // Completing any running punch first returns the icon to its base scale, so rapid income
        // does not leave it enlarged.
        sprite.transform.DOKill(true);
        sprite.transform.DOPunchScale(Vector3.one * 0.25f, 0.1f, 5, 0f).SetEase(Ease.OutElastic);
        CurrentEcto += value;
        onEctoIncome?.Invoke();
    }

    private void UpdateUI()
    {
        text.text = string.Format(baseText, currentEcto);
    }

    public void SpendEcto(int cost)
    {
        // No lower bound is applied; spending more than is held makes the count negative.
        CurrentEcto -= cost;
    }
}
