/*
 * Animates a drawer panel along one axis between closedSize and the size it had at start, and
 * scales the child buttons in or out with it. Start records the open size from this object's own
 * offset and collapses it. Open and Close tween the container offset and fade the background. With
 * allowOnlyInGameState set, the drawer opens only in the Game state and closes when the game
 * leaves it.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDrawer : MonoBehaviour
{
    public RectTransform container;
    public float closedSize = 84;
    public float animationTime = 0.5f;
    public bool isHorizontal = true;
    public bool scaleChildrenOnSizeChange = true;
    public bool fadeBackground = true;
    public float accOffset;
    public bool skipFirst;
    public bool allowOnlyInGameState = true;

    public RectTransform buttonContainer;
    
    public bool fireEventsOnPlayState = true;
    public UnityEvent onOpen = new();
    public UnityEvent onClose = new();
    
    private float openSize;
    private bool isOpen;
    private Tween tween;

    private Image backgroundImage;

    private void Awake()
    {
        backgroundImage = GetComponent<Image>();

        // Subscribes in Awake, so GameManager.Instance must already exist when this object wakes.
        GameManager.Instance.onGameStateChanged.AddListener(OnGameStateChanged);
    }

    private void OnGameStateChanged(GameManager.OnGameStateChangedEventArgs arg0)
    {
        // Only a transition out of Game closes the drawer, and only when allowOnlyInGameState is
        // set.
        if (arg0.oldState == GameManager.GameState.Game && arg0.newState != GameManager.GameState.Game && allowOnlyInGameState)
        {
            Close();
        }
    }

    private RectTransform transform => (RectTransform)base.transform;

    private void Start()
    {
        // Horizontal drawers size along offsetMax.x and vertical ones along offsetMin.y; the value
        // set in the layout is taken as openSize.
        var offset = isHorizontal ? transform.offsetMax : transform.offsetMin;
        if (isHorizontal)
        {
            openSize = transform.offsetMax.x;
            offset.x = closedSize;
            transform.offsetMax = offset;
        }
        else
        {
            openSize = transform.offsetMin.y;
            offset.y = closedSize;
            transform.offsetMin = offset;
        }

        isOpen = false;

        // Starts at 1, so the first button stays visible while closed whatever skipFirst says.
        for (int i = 1; i < buttonContainer.childCount; i++)
        {
            buttonContainer.GetChild(i).localScale = Vector3.zero;
        }
        SetBackgroundAlpha(0);
    }

    public void Open()
    {
        if(allowOnlyInGameState && GameManager.Instance.CurrentGameState != GameManager.GameState.Game)
            return;
        
        SetDrawerSize(openSize);
        isOpen = true;
        backgroundImage.DOKill();
        backgroundImage.DOFade(1, 0.2f);
        ScaleButtonChildren(1);
        
        // Events fire only in the Game state with time running, so opening while paused changes
        // the drawer without notifying listeners.
        if(fireEventsOnPlayState && GameManager.Instance.CurrentGameState == GameManager.GameState.Game && Time.timeScale > 0)
            onOpen?.Invoke();
    }

    public void Close()
    {
        SetDrawerSize(closedSize);
        isOpen = false;
        backgroundImage.DOKill();
        backgroundImage.DOFade(0, 0.2f);
        ScaleButtonChildren(0);
        
        if(fireEventsOnPlayState && GameManager.Instance.CurrentGameState == GameManager.GameState.Game && Time.timeScale > 0)
            onClose?.Invoke();
    }

    public void Toggle()
    {
        if (isOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void SetDrawerSize(float target)
    {
        // Stops a running size tween so the new one is not overwritten by it on later frames.
        if (tween != null && tween.IsPlaying())
        {
            tween.Kill();
        }
        
        // The start value is read once, so reversing mid-animation continues from the container's
        // current offset.
        float startValue = isHorizontal ? container.offsetMax.x : container.offsetMin.y;
        // Lerps from start to target by eased progress; closing from 400 to 84, progress 0.5 gives
        // an offset of 242.
        tween = DOTween.To(x =>
        {
            Vector2 offset = isHorizontal ? container.offsetMax : container.offsetMin;
            if (isHorizontal)
            {
                offset.x = Mathf.Lerp(startValue, target, x);
                container.offsetMax = offset;
            }
            else
            {
                offset.y = Mathf.Lerp(startValue, target, x);
                container.offsetMin = offset;
            }
        }, 0, 1, animationTime).SetEase(Ease.OutExpo).OnKill(() =>
        {
            tween = null;
        });
    }

    private void SetBackgroundAlpha(float value)
    {
        Color color = backgroundImage.color;
        color.a = 0;
        backgroundImage.color = color;
    }

    private void ScaleButtonChildren(float value)
    {
        for (int i = 0; i < buttonContainer.childCount; i++)
        {
            // With skipFirst, the first child's scale is left untouched on open and close.
            if (i == 0 && skipFirst)
                continue;
            
            RectTransform tr = (RectTransform)buttonContainer.GetChild(i);
            tr.DOKill();
            tr.DOScale(value, 0.2f);
        }
    }
}
