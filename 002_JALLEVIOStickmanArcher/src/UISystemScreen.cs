using DG.Tweening;
using JALLEVIO.StickmanArcher.UI.Exit_Dialog;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Base of the screens and dialogs. Show opens it through UISystemManager and Hide closes it. An
/// open activates the object, raises OnStartAnimationShow, scales it in over timeAnimation seconds
/// of real time (so it also runs while the battle is paused) and raises OnFinishAnimationShow. A
/// close raises OnStartAnimationClose, scales it out, raises OnFinsihAnimationClose and then
/// deactivates it, so OnDisable comes last.
/// </summary>
public class UISystemScreen : MonoBehaviour
{
    public enum States
    {
        Closed,
        Opening,
        Opened,
        Closing
    }

    /// <summary>
    /// The opening state of the screens' Animators.
    /// </summary>
    protected const string STATE_OPEN = "Open";

    [SerializeField] protected GameObject backgroundScreen;
    [SerializeField] private Button buttonClose;
    [SerializeField] private float timeAnimation = 0.2f;
    [SerializeField] private ExitDialog exitDialog;

    public UnityEvent OnStartAnimationShow = new UnityEvent();
    public UnityEvent OnFinishAnimationShow = new UnityEvent();
    public UnityEvent OnStartAnimationClose = new UnityEvent();
    public UnityEvent OnFinsihAnimationClose = new UnityEvent();

    private States currentState = States.Closed;

    /// <summary>
    /// The frame whose back key press a window has already acted on.
    /// </summary>
    private static int backKeyFrame = -1;

    public States CurrentState => currentState;

    /// <summary>
    /// Closes the screen by default; a dialog may replace its listeners after opening.
    /// </summary>
    protected Button ButtonClose => buttonClose;

    /// <summary>
    /// A screen left active in the scene starts closed.
    /// </summary>
    private void Awake()
    {
        if (currentState == States.Closed)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The phone's back key closes the top window; on the last one left (the home page or the
    /// battle screen) it asks to exit. One press acts once, so the window uncovered by it does not
    /// see the same press.
    /// </summary>
    private void Update()
    {
        var windows = UISystemManager.Windows;
        if (!Input.GetKeyDown(KeyCode.Escape) || backKeyFrame == Time.frameCount || windows.Count == 0 || windows[windows.Count - 1] != this)
        {
            return;
        }
        backKeyFrame = Time.frameCount;
        if (windows.Count == 1)
        {
            exitDialog.ShowExit();
        }
        else
        {
            Hide();
        }
    }

    public virtual void Show()
    {
        UISystemManager.Open(this);
    }

    public virtual void Hide()
    {
        UISystemManager.Close(this);
    }

    /// <summary>
    /// However the screen was switched off, it is closed, and off the window list unless windows
    /// above it will show it again when they close.
    /// </summary>
    public virtual void OnDisable()
    {
        currentState = States.Closed;
        transform.DOKill();
        transform.localScale = Vector3.one;
        var windows = UISystemManager.Windows;
        if (windows.Count > 0 && windows[windows.Count - 1] == this)
        {
            windows.RemoveAt(windows.Count - 1);
        }
    }

    /// <summary>
    /// Does nothing while the screen is opening or open.
    /// </summary>
    internal void OpenWindow()
    {
        if (currentState == States.Opening || currentState == States.Opened)
        {
            return;
        }
        currentState = States.Opening;
        transform.DOKill();
        gameObject.SetActive(true);
        if (buttonClose != null)
        {
            buttonClose.onClick.RemoveAllListeners();
            buttonClose.onClick.AddListener(Hide);
        }
        OnStartAnimationShow.Invoke();
        transform.localScale = Vector3.one * 0.9f;
        transform.DOScale(Vector3.one, timeAnimation).SetUpdate(true).OnComplete(() =>
        {
            currentState = States.Opened;
            OnFinishAnimationShow.Invoke();
        });
    }

    /// <summary>
    /// Does nothing while the screen is closing or closed.
    /// </summary>
    internal void CloseWindow()
    {
        if (currentState == States.Closed || currentState == States.Closing)
        {
            return;
        }
        currentState = States.Closing;
        transform.DOKill();
        OnStartAnimationClose.Invoke();
        transform.DOScale(Vector3.one * 0.9f, timeAnimation).SetUpdate(true).OnComplete(() =>
        {
            OnFinsihAnimationClose.Invoke();
            gameObject.SetActive(false);
        });
    }
}
