/*
 * Runs a turn-based classroom battle driven by three counters, znamka, vydrz and maturita, which
 * UpdateUI displays and checks: maturita at 100 wins and znamka at 5 loses. Play alternates
 * between a main phase and a sequence of three situation rounds. In the main phase,
 * ActionZapusobit, ActionMazlicek or ActionSkip change the counters or set a buff or debuff flag,
 * and the rounds are then scheduled with Invoke. Each round draws a random SchoolSituation and
 * binds its three ActionChoice objects to the option buttons. ExecuteChoice applies either the
 * choice or a random catch penalty, then schedules the next round. ButtonStaminaHover components
 * on the buttons call back into the manager to show the hover text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class BattleManager : MonoBehaviour
{
    [Header("Teacher Idle Animation Settings")]
    public bool enableIdleAnimation = true;
    /// <summary>
    /// floatSpeed is the angular speed fed to Mathf.Sin in Update, floatAmount is the vertical
    /// swing in anchored-position units, and scaleAmount is the scale added at the peak; with the
    /// defaults the teacher moves up to 8 units above and below its resting point.
    /// </summary>
    public float floatSpeed = 2f;
    public float floatAmount = 8f;
    public float scaleAmount = 0.02f;

    public Button inGameMenuButton;

    [Header("UI Stats Text")]
    public TMP_Text maturitaText;
    public TMP_Text znamkaText;
    public TMP_Text vydrzText;
    public TMP_Text dialogueText;

    [Header("Hover Stamina Bar")]
    public GameObject staminaInfoPanel;
    public TMP_Text staminaInfoText;

    [Header("Teacher UI & Animation")]
    public Image teacherImage;
    public Sprite defaultTeacherSprite;
    public Sprite angryTeacherSprite;
    public Sprite happyTeacherSprite;

    [Header("Maturita Progress Bar")]
    public MaturitaStageBar maturitaBar;

    [Header("Main Action Buttons (Fáze 1)")]
    public GameObject mainActionPanel;
    public Button zapusobitBtn;
    public Button mazlicekBtn;
    public Button skipBtn;

    [Header("Situation Panel (Fáze 2)")]
    public GameObject situationPanel;
    public Button optionABtn;
    public TMP_Text optionAText;
    public Button optionBBtn;
    public TMP_Text optionBText;
    public Button optionCBtn;
    public TMP_Text optionCText;

    [Header("End Game UI - Prohra (Game Over)")]
    public GameObject gameOverPanel;
    public Button menuBtn;

    [Header("End Game UI - Výhra (Win Screen)")]
    public GameObject winPanel;
    public Button winMenuBtn;

    [HideInInspector]
    public List<SchoolSituation> situationDatabase = new List<SchoolSituation>();

    [Header("Game Stats")]
    private float znamka = 1;
    private int vydrz = 100;
    private int maturita = 0;

    /// <summary>
    /// The two flags exclude each other: ActionMazlicek sets one and clears the other, ActionSkip
    /// does the reverse, and both are cleared when a sequence of rounds ends.
    /// </summary>
    private bool isMazlicekBuffActive = false;
    private bool isSkipDebuffActive = false;
    /// <summary>
    /// Set to 3 by StartSituationSequence and decremented after each round is shown; at 0 the next
    /// call returns to the main phase.
    /// </summary>
    private int situationRoundsLeft = 0;
    private SchoolSituation currentSituation;

    /// <summary>
    /// Captured once in Awake as the fixed centre that Update oscillates around, so the animation
    /// never drifts.
    /// </summary>
    private Vector3 initialTeacherPos;
    private Vector3 initialTeacherScale;

    private void Awake()
    {
        if (teacherImage != null)
        {
            initialTeacherPos   = teacherImage.rectTransform.anchoredPosition;
            initialTeacherScale = teacherImage.rectTransform.localScale;
        }

        if (FindObjectOfType<UnityEngine.EventSystems.EventSystem>() == null)
            Debug.LogError("[BattleManager] Ve scéně CHYBÍ EventSystem!");

        // Prefers the Canvas above this object and falls back to any Canvas in the scene.
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas == null)
            canvas = FindObjectOfType<Canvas>();
        if (canvas != null && canvas.GetComponent<GraphicRaycaster>() == null)
            Debug.LogError("[BattleManager] Canvas nemá Graphic Raycaster!");

        CheckButtonRef(zapusobitBtn, "zapusobitBtn");
        CheckButtonRef(mazlicekBtn,  "mazlicekBtn");
        CheckButtonRef(skipBtn,      "skipBtn");
        CheckButtonRef(optionABtn,   "optionABtn");
        CheckButtonRef(optionBBtn,   "optionBBtn");
        CheckButtonRef(optionCBtn,   "optionCBtn");
        CheckButtonRef(menuBtn,      "menuBtn");

        if (menuBtn != null)
        {
            menuBtn.onClick.RemoveAllListeners();
            menuBtn.onClick.AddListener(GoToMainMenu);
        }
        if (winMenuBtn != null)
        {
            winMenuBtn.onClick.RemoveAllListeners();
            winMenuBtn.onClick.AddListener(GoToMainMenu);
        }
    }

    private void Start()
    {
        if (gameOverPanel != null) gameOverPanel.SetActive(false);
        if (winPanel      != null) winPanel.SetActive(false);

        HideStaminaInfo();

        if (inGameMenuButton != null)
        {
            inGameMenuButton.onClick.AddListener(GoToMainMenu);
        }

        UpdateUI();
        ShowMainPhase();
    }

    private void Update()
    {
        if (enableIdleAnimation && teacherImage != null)
        {
            // Position and scale use different frequencies (factor 0.8), so the bob and the pulse
            // drift out of phase: with floatSpeed 2 the vertical period is about 3.14 s and the
            // scale period about 3.93 s.
            float newY = initialTeacherPos.y + Mathf.Sin(Time.time * floatSpeed) * floatAmount;
            teacherImage.rectTransform.anchoredPosition = new Vector2(initialTeacherPos.x, newY);
            float scaleOffset = Mathf.Sin(Time.time * floatSpeed * 0.8f) * scaleAmount;
            // Only x and y scale change; z keeps its starting value.
            teacherImage.rectTransform.localScale = initialTeacherScale + new Vector3(scaleOffset, scaleOffset, 0f);
        }
    }

    private void CheckButtonRef(Button btn, string fieldName)
    {
        if (btn == null)
            Debug.LogWarning("[BattleManager] Pole '" + fieldName + "' není přiřazené v Inspectoru.");
    }

    private void ChangeTeacherSprite(Sprite newSprite)
    {
        if (teacherImage != null && newSprite != null)
            teacherImage.sprite = newSprite;
    }

    public void ShowStaminaInfo(string text)
    {
        if (staminaInfoPanel != null) staminaInfoPanel.SetActive(true);
        if (staminaInfoText  != null) staminaInfoText.text = text;
    }

    public void HideStaminaInfo()
    {
        if (staminaInfoPanel != null) staminaInfoPanel.SetActive(false);
    }

    private void AttachHoverToButton(Button btn, string message)
    {
        if (btn == null) return;
        ButtonStaminaHover hover = btn.gameObject.GetComponent<ButtonStaminaHover>();
        if (hover == null)
            hover = btn.gameObject.AddComponent<ButtonStaminaHover>();
        hover.Setup(this, message);
    }

    private void UpdateUI()
    {
        znamkaText.text = znamka.ToString("F1");
        vydrzText.text  = "Výdrž: " + vydrz + "%";
        if (maturitaBar != null) maturitaBar.SetProgress(maturita);

        if (maturita >= 100)
        {
            dialogueText.text = "Složil jsi maturitu! VYHRÁL JSI!";
            ChangeTeacherSprite(happyTeacherSprite);
            EndGame(true);
        }
        else if (znamka >= 5f)
        {
            dialogueText.text = "Dostal jsi pětku... GAME OVER!";
            ChangeTeacherSprite(angryTeacherSprite);
            EndGame(false);
        }
    }

    private void EndGame(bool isWin)
    {
        CancelInvoke();
        DisableAllActions();
        HideStaminaInfo();

        if (isWin)
        {
            if (winPanel != null)
            {
                winPanel.SetActive(true);
                winPanel.transform.SetAsLastSibling();
            }
            else if (gameOverPanel != null)
            {
                gameOverPanel.SetActive(true);
                gameOverPanel.transform.SetAsLastSibling();
            }
        }
        else if (gameOverPanel != null)
        {
            gameOverPanel.SetActive(true);
            gameOverPanel.transform.SetAsLastSibling();
        }

        if (dialogueText != null)
            dialogueText.transform.SetAsLastSibling();
    }

    public void GoToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void ShowMainPhase()
    {
        CancelInvoke();
        HideStaminaInfo();
        if (mainActionPanel != null) mainActionPanel.SetActive(true);
        if (situationPanel  != null) situationPanel.SetActive(false);
        SetActionButtonsInteractable(true);

        int skipGain = maturita >= 50 ? 25 : 40;

        AttachHoverToButton(zapusobitBtn, "Spotřeba výdrže: -30%");
        AttachHoverToButton(mazlicekBtn,  "Spotřeba výdrže: 0%");
        AttachHoverToButton(skipBtn,      "Zisk výdrže: +" + skipGain + "%");

        ChangeTeacherSprite(defaultTeacherSprite);
        dialogueText.text = "Paní učitelka sleduje třídu. Jakou strategii zvolíš?";
    }

    public void ActionZapusobit()
    {
        HideStaminaInfo();
        if (vydrz < 30)
        {
            dialogueText.text = "Nemáš dostatek výdrže na zapůsobení!";
            return;
        }
        vydrz -= 30;
        maturita += 15;
        ChangeTeacherSprite(happyTeacherSprite);
        dialogueText.text = "Zapůsobil jsi na učitelku! Maturita výrazně stoupla.";
        UpdateUI();
        StartSituationSequence();
    }

    public void ActionMazlicek()
    {
        HideStaminaInfo();
        isMazlicekBuffActive = true;
        isSkipDebuffActive   = false;
        ChangeTeacherSprite(happyTeacherSprite);
        dialogueText.text = "Aktivoval jsi režim 'Učitelský mazlíček'! V příštích otázkách získáš lepší známky.";
        UpdateUI();
        StartSituationSequence();
    }

    public void ActionSkip()
    {
        HideStaminaInfo();
        int skipGain = maturita >= 50 ? 25 : 40;
        vydrz = Mathf.Min(100, vydrz + skipGain);
        isSkipDebuffActive   = true;
        isMazlicekBuffActive = false;
        ChangeTeacherSprite(angryTeacherSprite);
        dialogueText.text = "Zdrhnul jsi! Výdrž doplněna (+" + skipGain + "%), ale učitelka si tě bude více hlídat.";
        UpdateUI();
        StartSituationSequence();
    }

    private void StartSituationSequence()
    {
        SetActionButtonsInteractable(false);
        situationRoundsLeft = 3;
        CancelInvoke("NextSituationRound");
        Invoke("NextSituationRound", 3f);
    }

    private void NextSituationRound()
    {
        HideStaminaInfo();

        if (maturita >= 100)
        {
            EndGame(true);
            return;
        }
        if (znamka >= 5f)
        {
            EndGame(false);
            return;
        }

        if (situationRoundsLeft <= 0)
        {
            isMazlicekBuffActive = false;
            isSkipDebuffActive   = false;
            ShowMainPhase();
            return;
        }

        if (mainActionPanel != null) mainActionPanel.SetActive(false);
        if (situationPanel  != null) situationPanel.SetActive(true);

        // ShowMainPhase is called before the message is set, because it overwrites dialogueText
        // itself.
        if (situationDatabase == null || situationDatabase.Count == 0)
        {
            ShowMainPhase();
            dialogueText.text = "Databáze situací je prázdná!";
            return;
        }

        // The integer overload excludes the upper bound, so the index is always within the list.
        int randomIndex = Random.Range(0, situationDatabase.Count);
        currentSituation = situationDatabase[randomIndex];

        if (currentSituation.situationSprite != null)
            ChangeTeacherSprite(currentSituation.situationSprite);
        else
            ChangeTeacherSprite(defaultTeacherSprite);

        // The counter is read before the decrement below, so 3, 2 and 1 rounds left display [1/3],
        // [2/3] and [3/3].
        dialogueText.text = "[" + (4 - situationRoundsLeft) + "/3] " + currentSituation.titleText;

        SetupButton(optionABtn, optionAText, currentSituation.choiceA);
        SetupButton(optionBBtn, optionBText, currentSituation.choiceB);
        SetupButton(optionCBtn, optionCText, currentSituation.choiceC);

        situationRoundsLeft--;
        // Re-enables all six buttons, but the main panel is hidden here, so only the options can
        // be clicked.
        SetActionButtonsInteractable(true);
    }

    private void SetupButton(Button btn, TMP_Text label, ActionChoice choice)
    {
        if (btn == null || choice == null) return;
        if (label != null) label.text = choice.buttonText;

        // vydrzCost is signed: -20 is shown as a spend of -20%, 15 as a gain of +15%.
        string effectText = choice.vydrzCost < 0 ? "Spotřeba výdrže: " + choice.vydrzCost + "%" :
                            choice.vydrzCost > 0 ? "Zisk výdrže: +" + choice.vydrzCost + "%" :
                            "Spotřeba výdrže: 0%";
        AttachHoverToButton(btn, effectText);

        // Clearing first makes a click run only this round's choice, which the lambda captures.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => ExecuteChoice(choice));
    }

    private void ExecuteChoice(ActionChoice choice)
    {
        if (choice == null) return;
        HideStaminaInfo();

        int staminaRequired = Mathf.Abs(choice.vydrzCost);
        if (choice.vydrzCost < 0 && vydrz < staminaRequired)
        {
            dialogueText.text = "Nemáš dostatek výdrže! Potřebuješ " + staminaRequired + "%.";
            return;
        }

        SetActionButtonsInteractable(false);

        // The risk is a percentage compared with a roll in 0..100; catchRiskPercent 15 under the
        // skip debuff becomes 35. Zero risk without the debuff never triggers because of the > 0
        // test.
        float currentTrapRisk = choice.catchRiskPercent;
        if (isSkipDebuffActive) currentTrapRisk += 20f;

        bool triggeredTrap = currentTrapRisk > 0f && Random.Range(0f, 100f) < currentTrapRisk;

        // The reaction sprite is set first so that a catch can replace it with the angry sprite.
        if (choice.reactionSprite != null)
            ChangeTeacherSprite(choice.reactionSprite);

        if (triggeredTrap)
        {
            // The penalty is 0.5 below maturita 25, 0.7 from 25, 1.0 from 50, plus 0.3 under the
            // debuff; maturita 60 with the debuff gives 1.3. A caught choice applies none of its
            // vydrz, znamka or maturita effects.
            float trapPenalty = 0.5f;
            if (maturita >= 50) trapPenalty = 1.0f;
            else if (maturita >= 25) trapPenalty = 0.7f;

            if (isSkipDebuffActive) trapPenalty += 0.3f;

            znamka = Mathf.Min(5f, znamka + trapPenalty);
            ChangeTeacherSprite(angryTeacherSprite);
            dialogueText.text = "UČITELKA TĚ NACHYTALA! Dostáváš trest k známce (+" + trapPenalty.ToString("F2") + ")!";
        }
        else
        {
            // Negative znamkaChange moves znamka away from the losing 5. It is scaled by 0.7 from
            // maturita 25 and then by 1.5 under the buff: -1.0 at maturita 30 with the buff gives
            // -1.05. Positive changes are not scaled.
            vydrz = Mathf.Clamp(vydrz + choice.vydrzCost, 0, 100);
            float finalZnamkaChange = choice.znamkaChange;
            if (finalZnamkaChange < 0f && maturita >= 25) finalZnamkaChange *= 0.7f;
            if (isMazlicekBuffActive && finalZnamkaChange < 0f) finalZnamkaChange *= 1.5f;

            znamka   = Mathf.Clamp(znamka + finalZnamkaChange, 1f, 5f);
            maturita = Mathf.Clamp(maturita + choice.maturitaGain, 0, 100);
            dialogueText.text = choice.resultDialogue;
        }

        UpdateUI();

        // When the game has ended, UpdateUI has already called EndGame, so no round is scheduled.
        // A catch gets a longer pause (3.5 s instead of 2.5 s) for its message.
        if (maturita < 100 && znamka < 5f)
        {
            CancelInvoke("NextSituationRound");
            float feedbackDelay = triggeredTrap ? 3.5f : 2.5f;
            Invoke("NextSituationRound", feedbackDelay);
        }
    }

    private void DisableAllActions()
    {
        CancelInvoke();
        if (mainActionPanel != null) mainActionPanel.SetActive(false);
        if (situationPanel  != null) situationPanel.SetActive(false);
    }

    private void SetActionButtonsInteractable(bool state)
    {
        if (zapusobitBtn != null) zapusobitBtn.interactable = state;
        if (mazlicekBtn  != null) mazlicekBtn.interactable  = state;
        if (skipBtn      != null) skipBtn.interactable       = state;
        if (optionABtn   != null) optionABtn.interactable    = state;
        if (optionBBtn   != null) optionBBtn.interactable    = state;
        if (optionCBtn   != null) optionCBtn.interactable    = state;
    }
}

/// <summary>
/// Receives pointer enter and exit through the EventSystem and forwards them to the manager with
/// the message stored by Setup; before Setup, manager is null and both events do nothing.
/// </summary>
public class ButtonStaminaHover : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
{
    private BattleManager manager;
    private string message;

    public void Setup(BattleManager manager, string message)
    {
        this.manager = manager;
        this.message = message;
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (manager != null) manager.ShowStaminaInfo(message);
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (manager != null) manager.HideStaminaInfo();
    }
}

/// <summary>
/// Serializable so Unity can store it inside SchoolSituation entries. vydrzCost is signed (negative
/// spends, positive gains), catchRiskPercent is on a 0..100 scale, and reactionSprite is optional.
/// </summary>
[System.Serializable]
public class ActionChoice
{
    public string  buttonText;
    public int     vydrzCost;
    public float   znamkaChange;
    public int     maturitaGain;
    public float   catchRiskPercent;
    public string  resultDialogue;
    public Sprite  reactionSprite;
}

/// <summary>
/// One prompt with an optional sprite and three choices, bound in order to option buttons A, B and
/// C.
/// </summary>
[System.Serializable]
public class SchoolSituation
{
    public string  titleText;
    public Sprite  situationSprite;
    public ActionChoice choiceA;
    public ActionChoice choiceB;
    public ActionChoice choiceC;
}
