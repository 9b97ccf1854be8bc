/*
 * Builds one button per level in a vertical column and unlocks buttons up to the level stored in
 * PlayerPrefs under Level; the lock state is read again on every enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelector : MonoBehaviour
{
    private const int OFFSET = 140;
    private const int BUTTON_SPACING = 120;
    public GameObject levelButtonPrefab;
    public GameObject parent;

    public List<ButtonLevelSelector> ButtonLevelSelectors = new List<ButtonLevelSelector>();

    void Start()
    {
        int levelCount = LevelsManager.Instance.levels.Length;

        // Buttons run downward from y 140 in steps of 120: 140, 20, -100 and so on.
        int y = OFFSET;
        for (int i = 0; i < levelCount; i++)
        {
            Transform buttonTransform = (NGUITools.AddChild(parent, levelButtonPrefab)).transform;
            buttonTransform.localPosition = new Vector3(0.0f, y, 0.0f);
            y -= BUTTON_SPACING;
            UILabel label = buttonTransform.GetComponentInChildren<UILabel>();
            // The label shows one-based numbers, while levelIndex keeps the zero-based index.
            label.text = string.Format(Localization.instance.Get("levelButton.text"), i + 1);

            ButtonLevelSelector buttonLevelSelector = buttonTransform.GetComponent<ButtonLevelSelector>();
            buttonLevelSelector.levelIndex = i;

            ButtonLevelSelectors.Add(buttonLevelSelector);
        }
        ActivateCountButtonLevel();
    }

    private void ActivateCountButtonLevel()
    {
        int userLevel = PlayerPrefs.GetInt("Level");
        // A missing key reads as 0 and is stored as 1, so the first level is always open.
        if (userLevel == 0)
        {
            PlayerPrefs.SetInt("Level", 1);
        }

        userLevel = PlayerPrefs.GetInt("Level");
                
        for (int i = 0; i < ButtonLevelSelectors.Count; i++)
        {
            // Indices below the stored level are active, so a stored Level of 3 unlocks indices 0
            // to 2.
            if (i > userLevel - 1)
            {
                ButtonLevelSelectors[i].ButtonWithTwoState.DeactivateButton();
            }
            else
            {
                ButtonLevelSelectors[i].ButtonWithTwoState.ActivateButton();
            }
        }
    }

    /// <summary>
    /// On the first enable this runs before Start and finds no buttons; later enables refresh the
    /// lock state.
    /// </summary>
    void OnEnable()
    {
        ActivateCountButtonLevel();
    }
}
