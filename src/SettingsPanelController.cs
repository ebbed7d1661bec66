/*
 * Toggles a settings panel by flipping an open flag on each button click and writing it to the
 * Animator's Opened bool; the panel counts as open at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanelController : MonoBehaviour
{
    Animator _anim;
    bool _opened = true;

    void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        _anim = GetComponent<Animator>();
    }

    public void OpenBtnClick()
    {
        _opened = !_opened;

        if (_opened)
            OpenPanel();
        else
            ClosePanel();
    }
    void OpenPanel()
    {
        _anim.SetBool("Opened", true);
    }
    void ClosePanel()
    {
        _anim.SetBool("Opened", false);
    }
}
