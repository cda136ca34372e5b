/*
 * Drives the battle through the player's typed commands and checks what the screen and the
 * BattleManager show, looked up by object name. Grades run from the best, 1.0, to 5.0, which
 * loses, so a negative grade change is an improvement and a catch adds to the grade. Waits are
 * whole 0.02 s frames: an action's first situation appears 3 s after it, the next one 2.5 s after
 * a choice and 3.5 s after a catch. UseSituation makes every round show one known situation, so
 * each expected grade and stamina can be traced by hand.
 */
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    private readonly BattleManager battle;

    /// <summary>
    /// xUnit makes a new instance for every test, so each test starts here by clicking
    /// newGameButton and keeping the BattleManager of the scene that loads.
    /// </summary>
    public BattleTests()
    {
        Do("click newGameButton");
        battle = Player.Find("BattleManager").GetComponent<BattleManager>();
    }

    // The situation list holds only this one, so every round shows it.
    private void UseSituation(ActionChoice a, ActionChoice b, ActionChoice c)
    {
        battle.situationDatabase.Clear();
        battle.situationDatabase.Add(new SchoolSituation { titleText = "Zkouška", choiceA = a, choiceB = b, choiceC = c });
    }

    // A risk of -20 is never caught, not even with the skip mode's +20.
    private static ActionChoice Choice(int stamina = 0, float grade = 0f, int progress = 0, float risk = -20f)
    {
        // stamina is a signed change added to Výdrž, negative to spend and positive to restore, as
        // the later 100 − 75 = 25 shows.
        return new ActionChoice
        {
            buttonText = "volba",
            vydrzCost = stamina,
            znamkaChange = grade,
            maturitaGain = progress,
            catchRiskPercent = risk,
            resultDialogue = "Hotovo."
        };
    }

    // An action, then its three situations with the given choices, back to the main phase.
    private static void Sequence(string action, string first, string second, string third)
    {
        // The 3.5 s waits fit both the 2.5 s gap after a plain choice and the 3.5 s gap after a
        // catch, so a sequence ends on the main phase either way.
        Do("click " + action, "wait 3", "click " + first, "wait 3.5", "click " + second, "wait 3.5", "click " + third, "wait 3.5");
    }

    [Fact]
    public void TheBattleOpensOnTheMainPhase()
    {
        Assert.Equal("1.0", Text("znamkaText"));
        Assert.Equal("Výdrž: 100%", Text("vydrzText"));
        Assert.Equal("Paní učitelka sleduje třídu. Jakou strategii zvolíš?", Text("dialogueText"));
        Assert.True(Shown("mainActionPanel"));
        Assert.False(Shown("situationPanel") || Shown("gameOverPanel") || Shown("winPanel") || Shown("staminaInfoPanel"));
        Assert.Equal(13, battle.situationDatabase.Count);

        Do("click inGameMenuButton");
        Assert.Equal("MainMenu", Player.SceneName);
    }

    [Fact]
    public void ZapusobitStartsThreeSituationsFromTheDatabase()
    {
        string screen = Do("click zapusobitBtn");
        Assert.Equal("Výdrž: 70%", Text("vydrzText"));
        Assert.Equal("teacher_happy", Sprite("teacherImage"));
        Assert.Contains("[zapusobitBtn] (not interactable)", screen);
        // At 2.9 s, which is 145 frames, the first situation is still hidden; the next 0.1 s shows
        // it.
        Do("wait 2.9");
        Assert.False(Shown("situationPanel"));

        Do("wait 0.1");
        // The eased fill has settled at 0.15, the 15 progress that one Zapůsobit adds.
        Assert.Equal(0.15f, battle.maturitaBar.fillImage.fillAmount, 3);
        // Which situation comes up is not fixed, so it is looked up by its title in the dialogue.
        SchoolSituation situation = battle.situationDatabase.Find(s => Text("dialogueText") == "[1/3] " + s.titleText);
        Assert.NotNull(situation);
        Assert.Equal(situation.choiceB.buttonText, Text("optionBBtnLabel"));
        Assert.True(Interactable("optionABtn"));

        Do("click optionABtn");
        Assert.Equal(situation.choiceA.resultDialogue, Text("dialogueText"));
        Assert.Equal("Výdrž: " + (70 + situation.choiceA.vydrzCost) + "%", Text("vydrzText"));
        Do("wait 2.5");
        Assert.StartsWith("[2/3] ", Text("dialogueText"));

        // Three honest choices of -25 would outrun the 70 stamina; the dodging ones never cost more than 5.
        Do("click optionCBtn", "wait 2.5");
        Assert.StartsWith("[3/3] ", Text("dialogueText"));
        Do("click optionCBtn", "wait 2.5");
        Assert.True(Shown("mainActionPanel") && Interactable("zapusobitBtn"));
        Assert.False(Shown("situationPanel"));
        Assert.Equal("Paní učitelka sleduje třídu. Jakou strategii zvolíš?", Text("dialogueText"));
    }

    [Fact]
    public void PetModeScalesImprovementsForThreeSituationsAndProgressShrinksThem()
    {
        UseSituation(Choice(grade: 2f, progress: 5), Choice(grade: -1f), Choice());
        Do("click mazlicekBtn");
        Assert.Equal("teacher_happy", Sprite("teacherImage"));
        Do("wait 3", "click optionABtn", "wait 2.5", "click optionBBtn");
        // A's +2 takes 1.0 to 3.0, a worsening that pet mode leaves as it is; B's −1 × 1.5 then
        // gives 1.5.
        Assert.Equal("1.5", Text("znamkaText"));
        Do("wait 2.5", "click optionABtn", "wait 2.5");

        // Pet mode has ended; from progress 25 an improvement is ×0.7.
        Do("click zapusobitBtn", "wait 3", "click optionBBtn");
        // The grade is 3.5 after the third situation's +2, and −1 × 0.7 gives 2.8. The 25 progress
        // is 5 + 5 from the two A choices plus 15 from Zapůsobit.
        Assert.Equal("2.8", Text("znamkaText"));
    }

    [Fact]
    public void SkipRestoresStaminaAndRaisesTheRiskForThreeSituations()
    {
        UseSituation(Choice(stamina: -50), Choice(risk: 80f), Choice());
        Do("click skipBtn");
        // Skipping at full stamina shows no gain, as Výdrž stops at 100%.
        Assert.Equal("Výdrž: 100%", Text("vydrzText"));
        Assert.Equal("teacher_angry", Sprite("teacherImage"));

        // 80 + 20 is a sure catch, and the skip mode adds 0.3 to the 0.5 penalty.
        Do("wait 3", "click optionABtn", "wait 2.5", "click optionBBtn");
        Assert.Equal("1.8", Text("znamkaText"));
        Do("wait 3.5", "click optionCBtn", "wait 2.5");

        Sequence("skipBtn", "optionCBtn", "optionCBtn", "optionCBtn");
        // Stamina was 50 after A's −50, and the skip adds 40.
        Assert.Equal("Výdrž: 90%", Text("vydrzText"));

        UseSituation(Choice(), Choice(risk: 100f), Choice());
        Do("click zapusobitBtn", "wait 3", "click optionBBtn");
        // Skip mode is over, so the same sure catch costs only the base 0.5: 1.8 + 0.5 = 2.3.
        Assert.Equal("2.3", Text("znamkaText"));
    }

    [Fact]
    public void CaughtPenaltyGrowsWithProgressUntilTheGameIsLost()
    {
        UseSituation(Choice(progress: 25), Choice(stamina: -10, grade: -1f, progress: 5, risk: 100f), Choice());
        Do("click mazlicekBtn", "wait 3", "click optionBBtn");
        Assert.Equal("UČITELKA TĚ NACHYTALA! Dostáváš trest k známce (+0.50)!", Text("dialogueText"));
        // A caught choice is not applied: its −1 grade, −10 stamina and 5 progress are dropped.
        // That leaves 1.0 + 0.5, full stamina and stage Negramot.
        Assert.Equal("1.5", Text("znamkaText"));
        Assert.Equal("Výdrž: 100%", Text("vydrzText"));
        Assert.Equal("Negramot", Text("stageLabel"));
        Assert.Equal("teacher_angry", Sprite("teacherImage"));
        Do("wait 2.5");
        // 2.5 s after a catch the options are still locked; the next situation comes 1 s later.
        Assert.False(Interactable("optionABtn"));
        Do("wait 1");
        Assert.StartsWith("[2/3] ", Text("dialogueText"));

        Do("click optionABtn", "wait 2.5", "click optionBBtn", "wait 3.5");
        // A has brought progress to 25, so this catch costs 0.7: 1.5 + 0.7 = 2.2.
        Assert.Equal("2.2", Text("znamkaText"));

        Sequence("zapusobitBtn", "optionABtn", "optionBBtn", "optionCBtn");
        // Zapůsobit's 15 and A's 25 take progress to 65, where a catch costs 1.0: 2.2 + 1.0 = 3.2.
        Assert.Equal("3.2", Text("znamkaText"));

        Do("hover skipBtn");
        // At progress 65 the skip restores 25, not 40 as at the start; 70 after Zapůsobit plus 25
        // gives the 95 below.
        Assert.Equal("Zisk výdrže: +25%", Text("staminaInfoText"));
        Do("click skipBtn");
        Assert.Equal("Výdrž: 95%", Text("vydrzText"));
        Do("wait 3", "click optionBBtn");
        // A catch costs 1.0 at progress 65, plus skip mode's 0.3: 3.2 + 1.3 = 4.5.
        Assert.Equal("4.5", Text("znamkaText"));
        Do("wait 3.5", "click optionBBtn");
        // 4.5 + 1.3 would be 5.8; the grade stops at 5.0, which loses.
        Assert.Equal("5.0", Text("znamkaText"));
        Assert.Equal("Dostal jsi pětku... GAME OVER!", Text("dialogueText"));
        Assert.True(Shown("gameOverPanel"));

        // The catch just made would bring the next situation within these 5 s, so this checks that
        // game over stops it.
        Do("wait 5");
        Assert.False(Shown("situationPanel") || Shown("mainActionPanel"));
        Assert.Equal("Dostal jsi pětku... GAME OVER!", Text("dialogueText"));
        Do("click menuBtn");
        Assert.Equal("MainMenu", Player.SceneName);
    }

    [Fact]
    public void ReachingFullProgressWinsEvenWithAFive()
    {
        UseSituation(Choice(grade: 4f, progress: 100), Choice(), Choice());
        // Zapůsobit's 15 plus A's 100 passes full progress in the same choice that sets the grade
        // to 1.0 + 4 = 5.0, and the win is what shows.
        Do("click zapusobitBtn", "wait 3", "click optionABtn");
        Assert.Equal("Složil jsi maturitu! VYHRÁL JSI!", Text("dialogueText"));
        Assert.Equal("teacher_happy", Sprite("teacherImage"));
        Assert.Equal("Maturita", Text("stageLabel"));
        Assert.True(Shown("winPanel"));
        Assert.False(Shown("gameOverPanel"));

        Do("wait 5");
        Assert.False(Shown("situationPanel"));
        Assert.Equal("Složil jsi maturitu! VYHRÁL JSI!", Text("dialogueText"));
        Do("click winMenuBtn");
        Assert.Equal("MainMenu", Player.SceneName);
    }

    [Fact]
    public void ChoicesAndZapusobitNeedEnoughStamina()
    {
        UseSituation(Choice(stamina: -75), Choice(stamina: -80, progress: 50), Choice());
        Do("click mazlicekBtn", "wait 3", "click optionABtn", "wait 2.5", "click optionBBtn");
        // B needs 80, but only 100 − 75 = 25 is left. B is refused, nothing is spent and its
        // button stays usable for another choice.
        Assert.Equal("Nemáš dostatek výdrže! Potřebuješ 80%.", Text("dialogueText"));
        Assert.Equal("Výdrž: 25%", Text("vydrzText"));
        Assert.True(Interactable("optionBBtn"));
        Do("click optionCBtn", "wait 2.5", "click optionCBtn", "wait 2.5");

        Do("click zapusobitBtn");
        // 25 is below Zapůsobit's cost of 30.
        Assert.Equal("Nemáš dostatek výdrže na zapůsobení!", Text("dialogueText"));
        Assert.Equal("Výdrž: 25%", Text("vydrzText"));
        Assert.True(Interactable("zapusobitBtn"));
        Do("wait 3");
        Assert.False(Shown("situationPanel"));
    }

    [Fact]
    public void HoverShowsTheCostOrGainUntilLeaveOrAnAction()
    {
        Do("hover zapusobitBtn");
        Assert.True(Shown("staminaInfoPanel"));
        Assert.Equal("Spotřeba výdrže: -30%", Text("staminaInfoText"));
        Do("leave zapusobitBtn");
        Assert.False(Shown("staminaInfoPanel"));
        Do("hover skipBtn");
        // The hover shows the whole +40 gain, even at full stamina.
        Assert.Equal("Zisk výdrže: +40%", Text("staminaInfoText"));

        UseSituation(Choice(stamina: -20), Choice(stamina: 10), Choice());
        Do("click mazlicekBtn");
        Assert.False(Shown("staminaInfoPanel"));
        Do("wait 3", "hover optionABtn");
        Assert.Equal("Spotřeba výdrže: -20%", Text("staminaInfoText"));
        Do("hover optionBBtn");
        Assert.Equal("Zisk výdrže: +10%", Text("staminaInfoText"));
        Do("hover optionCBtn");
        // A change of zero counts as a cost.
        Assert.Equal("Spotřeba výdrže: 0%", Text("staminaInfoText"));
        Do("click optionCBtn");
        Assert.False(Shown("staminaInfoPanel"));
    }

    [Fact]
    public void TheMaturitaBarNamesTheStageAndEasesTheFill()
    {
        MaturitaStageBar bar = battle.maturitaBar;
        // Below 33, negatives included, is Negramot; 33 to 65 is Základka; 66 to 99 is Střední;
        // 100 and above is Maturita.
        int[] percents = { -5, 32, 33, 65, 66, 99, 100, 150 };
        string[] stages = { "Negramot", "Negramot", "Základka", "Základka", "Střední", "Střední", "Maturita", "Maturita" };
        for (int i = 0; i < percents.Length; i++)
        {
            bar.SetProgress(percents[i]);
            Assert.Equal(stages[i], Text("stageLabel"));
        }

        bar.SetProgress(50);
        // After a single 0.02 s frame the fill has left empty but is still far from 0.5, since it
        // eases instead of jumping.
        Do("wait 0.02");
        float fill = bar.fillImage.fillAmount;
        Assert.InRange(fill, 0.001f, 0.2f);
        Assert.Equal(fill * 400f, bar.progressMarker.anchoredPosition.x, 3);
        Do("wait 5");
        Assert.Equal(0.5f, bar.fillImage.fillAmount, 3);
        Assert.Equal(200f, bar.progressMarker.anchoredPosition.x, 1);
    }

    [Fact]
    public void TheTeacherBobsAndPulsesWhileIdleAnimationIsOn()
    {
        RectTransform teacher = battle.teacherImage.rectTransform;
        // Starting the extremes at the rest values 0 and 1 makes the ranges fail unless both sides
        // are actually reached.
        float lowest = 0f, highest = 0f, smallest = 1f, largest = 1f;
        for (int i = 0; i < 40; i++)
        {
            Do("wait 0.1");
            lowest = System.Math.Min(lowest, teacher.anchoredPosition.y);
            highest = System.Math.Max(highest, teacher.anchoredPosition.y);
            smallest = System.Math.Min(smallest, teacher.localScale.x);
            largest = System.Math.Max(largest, teacher.localScale.x);
        }
        Assert.InRange(lowest, -battle.floatAmount, -battle.floatAmount * 0.9f);
        Assert.InRange(highest, battle.floatAmount * 0.9f, battle.floatAmount);
        Assert.InRange(smallest, 1f - battle.scaleAmount, 1f - battle.scaleAmount * 0.9f);
        Assert.InRange(largest, 1f + battle.scaleAmount * 0.9f, 1f + battle.scaleAmount);

        battle.enableIdleAnimation = false;
        float y = teacher.anchoredPosition.y;
        Do("wait 1");
        Assert.Equal(y, teacher.anchoredPosition.y);
    }
}
