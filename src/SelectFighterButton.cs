/*
 * Menu toggle for one fighter: it joins its parent's ToggleGroup, starts on when its index matches
 * the saved "idModel", and forwards clicks to ChangeFighter.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectFighterButton : MonoBehaviour
{

    public int idFighter;
    public Image iconFighter;

    private Toggle toggle;

    void Start()
    {
        toggle = GetComponent<Toggle>();
        toggle.group = transform.parent.GetComponent<ToggleGroup>();

        if (idFighter == PlayerPrefs.GetInt("idModel"))
        {
            toggle.isOn = true;
        }
    }
    
    public void SelectFigter()
    {
        FighterMenuManager.Instance.ChangeFighter(idFighter);
    }
}
