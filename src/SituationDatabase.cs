/*
 * Fills the situation list held by the scene's BattleManager with a fixed set of thirteen school
 * situations as soon as this component wakes. Awake looks up the BattleManager once and only fills
 * the list if one was found; otherwise it logs an error and leaves the list as it was.
 * PopulateDatabase empties the list and then appends each SchoolSituation in the order written, so
 * the first situation ends up at index 0 and the last at index 12. Every situation carries exactly
 * three ActionChoice values, choiceA, choiceB and choiceC, each with a button label, number
 * changes for vydrzCost, znamkaChange and maturitaGain, a catchRiskPercent and a result line. The
 * shared state is that single list on the BattleManager, which this class writes but never reads.
 */
using UnityEngine;

/// <summary>
/// Holds no data of its own. Its only effect is writing into BattleManager.situationDatabase, so
/// the scene needs exactly the BattleManager meant to receive the situations.
/// </summary>
public class SituationDatabase : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake and used only by PopulateDatabase. It stays null when no BattleManager
    /// exists in the scene, and that is why PopulateDatabase is guarded.
    /// </summary>
    private BattleManager battleManager;

    /// <summary>
    /// Unity calls Awake before any Start on objects that are active when the scene loads. Those
    /// components therefore see the filled list from their own Start methods. A component whose
    /// Awake runs earlier than this one may still see the list empty or holding whatever it held
    /// before.
    /// </summary>
    private void Awake()
    {
        // FindAnyObjectByType returns null when no active BattleManager exists. When several
        // exist, it gives no guarantee which one it returns, so only that one gets the situations.
        battleManager = Object.FindAnyObjectByType<BattleManager>();
        
        // Without this check, PopulateDatabase would throw on its first access to
        // battleManager.situationDatabase.
        if (battleManager != null)
        {
            // Runs once per Awake. Since it clears the list first, enabling a second copy of this
            // component replaces the situations rather than doubling them.
            PopulateDatabase();
        }
        else
        {
            // In this branch the situation list is never touched, so any consumer sees it either
            // empty or with entries set elsewhere (for example in the inspector). Nothing here
            // retries the lookup later.
            Debug.LogError("SituationDatabase: BattleManager nebyl na scéně nalezen!");
        }
    }

    /// <summary>
    /// Builds each entry with object initialisers and adds it straight to the BattleManager's list,
    /// so the list order is the written order, numbered 1 to 13 in the inline comments. The values
    /// follow a pattern that can be checked entry by entry. Every choiceA and every choiceC has
    /// catchRiskPercent 0. Every choiceB has a nonzero risk, ranging from 15 (entry 6) to 60 (entry
    /// 10). Most choiceA entries pair a negative vydrzCost between -15 and -25 with znamkaChange
    /// -0.5 and maturitaGain 3. Most choiceC entries pair a zero or positive vydrzCost with a zero
    /// or positive znamkaChange. Keeping a new entry within these ranges keeps it in line with the
    /// existing ones.
    /// </summary>
    private void PopulateDatabase()
    {
        // Clearing first means the list ends with exactly these thirteen entries, even if it
        // already held situations from the inspector or from an earlier call. Without it, a second
        // call would leave 26 entries, with each situation listed twice. Any index into this list
        // that a consumer relies on must stay below 13, or be updated when entries are added or
        // removed.
        battleManager.situationDatabase.Clear();

        // 1. Situace pětiminutovka
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Náhlé překvapení: Píše se pětiminutový diktát!",
            choiceA = new ActionChoice
            {
                buttonText = "Poctivě napsat",
                vydrzCost = -20,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Poctivě jsi napsal diktát bez chyb."
            },
            choiceB = new ActionChoice
            {
                buttonText = "Opisovat od souseda",
                vydrzCost = -5,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 45f,
                resultDialogue = "Opisování ti vyšlo a máš plný počet bodů!"
            },
            choiceC = new ActionChoice
            {
                buttonText = "Návštěva WC",
                vydrzCost = 25,
                znamkaChange = 0.2f,
                maturitaGain = 0,
                catchRiskPercent = 0f,
                resultDialogue = "Proseďel jsi diktát na WC. Vyhnul ses mu, ale známka ti chybí."
            }
        });

        // 2. Zkoušení u tabule 
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Učitelka otevírá klasifikační sešit... Zkoušení u tabule!",
            choiceA = new ActionChoice
            {
                buttonText = "Jít dobrovolně",
                vydrzCost = -25,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Odpověděl jsi výborně a u tabule jsi zařádil!"
            },
            choiceB = new ActionChoice
            {
                buttonText = "Našeptávání od třídy",
                vydrzCost = -10,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 50f,
                resultDialogue = "Třída ti chytře napověděla a učitelka ti dala dobrou známku."
            },
            choiceC = new ActionChoice
            {
                buttonText = "Koukat do blba",
                vydrzCost = 10,
                znamkaChange = 0f,
                maturitaGain = 0,
                catchRiskPercent = 0f,
                resultDialogue = "Byl jsi nenápadný a učitelka vyvolala někoho jiného."
            }
        });

        // 3. Kontrola úkolu
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Kontrola domácího úkolu z mluvnice!",
            choiceA = new ActionChoice
            {
                buttonText = "Ukázat vlastní úkol",
                vydrzCost = -20,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Úkol byl v pořádku, dostáváš pochvalu."
            },
            choiceB = new ActionChoice
            {
                buttonText = "Opisovat o přestávce",
                vydrzCost = -5,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 30f,
                resultDialogue = "Stihl jsi to opsat na koleni za sekundu!"
            },
            choiceC = new ActionChoice
            {
                buttonText = "Zdrhnout na chodbu",
                vydrzCost = 20,
                znamkaChange = 0.3f,
                maturitaGain = 0,
                catchRiskPercent = 0f,
                resultDialogue = "Učitelka si zapsala absenci, ale úkol nekontrolovala."
            }
        });

        // 4. Velké písemné opakování
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Dneska si napíšeme velké písemné opakování.",
            choiceA = new ActionChoice
            {
                buttonText = "Poctivě napsat test",
                vydrzCost = -25,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Bylo to těžké, ale díky znalostem jsi to zvládl!"
            },
            choiceB = new ActionChoice
            {
                buttonText = "Získat test od jiné třídy",
                vydrzCost = -5,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 35f,
                resultDialogue = "Měl jsi správe odpovedi předem zapsané na ruce!"
            },
            choiceC = new ActionChoice
            {
                buttonText = "Omluvenka od rodičů",
                vydrzCost = 20,
                znamkaChange = 0.3f,
                maturitaGain = 0,
                catchRiskPercent = 0f,
                resultDialogue = "Učitelka akceptovala omluvenku. Test si napíšeš jindy."
            }
        });

        // 5. Hodina slohu a slohovka
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Probíhá hodina slohu, píše se velká slohová práce.",
            choiceA = new ActionChoice
            {
                buttonText = "Vlastní slohovka",
                vydrzCost = -25,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Napsal jsi kreativní text a učitelku jsi zaujal."
            },
            choiceB = new ActionChoice
            {
                buttonText = "Použít hotový tahák",
                vydrzCost = -5,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 40f,
                resultDialogue = "Opsal jsi předpřipravený text bez mrknutí oka!"
            },
            choiceC = new ActionChoice
            {
                buttonText = "Náhle onemocnit",
                vydrzCost = 20,
                znamkaChange = 0.3f,
                maturitaGain = 0,
                catchRiskPercent = 0f,
                resultDialogue = "Odešel jsi na ošetřovnu. Slohovku dnes psát nemusíš."
            }
        });

        // 6. Zkoušení u tabule určením
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Učitelka se podívala do klasifikace: 'Tak nám k tabuli půjde...'",
            choiceA = new ActionChoice
            {
                buttonText = "Jít dobrovolně",
                vydrzCost = -20,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Učitelka ocenila odvahu a dala ti pěknou známku."
            },
            choiceB = new ActionChoice
            {
                buttonText = "Začít předstírat kašel",
                vydrzCost = 10,
                znamkaChange = 0f,
                maturitaGain = 0,
                catchRiskPercent = 15f,
                resultDialogue = "Učitelka ti poslala pro vodu. Vyhnul ses vyvolání!"
            },
            choiceC = new ActionChoice
            {
                buttonText = "Zírat do stolu",
                vydrzCost = 0,
                znamkaChange = 0f,
                maturitaGain = 0,
                catchRiskPercent = 0f,
                resultDialogue = "Učitelka tě přehlédla a vyvolala souseda."
            }
        });

        // 7. Test vyučovací blok
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Učitelka zavřela učebnici: 'Vyndejte si papíry, bleskovka!'",
            choiceA = new ActionChoice
            {
                buttonText = "Napsat ze znalostí",
                vydrzCost = -20,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Vzpomněl sis na výklad a test napsal správně."
            },
            choiceB = new ActionChoice
            {
                buttonText = "Použít tahák z penálu",
                vydrzCost = -10,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 45f,
                resultDialogue = "Mistrovská práce s tahákem! Všechno máš správně."
            },
            choiceC = new ActionChoice
            {
                buttonText = "Střílet od boku",
                vydrzCost = 10,
                znamkaChange = 0.1f,
                maturitaGain = 1,
                catchRiskPercent = 0f,
                resultDialogue = "Pár věcí jsi tipnul, ale zázrak to není."
            }
        });

        // 8. Závada na mobilu / telefon, který vibroval v kapse
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "V kapse ti vibruje mobil. Učitelka se podezřívavě rozhlíží po třídě.",
            choiceA = new ActionChoice
            {
                buttonText = "Ignorovat a sedět",
                vydrzCost = 0,
                znamkaChange = 0f,
                maturitaGain = 0,
                catchRiskPercent = 0f,
                resultDialogue = "Učitelka chvíli čekala, ale pak pokračovala ve výkladu."
            },
            choiceB = new ActionChoice
            {
                buttonText = "Odpovědět pod stolem",
                vydrzCost = -10,
                znamkaChange = -0.5f,
                maturitaGain = 2,
                catchRiskPercent = 50f,
                resultDialogue = "Rychle jsi odepsal a ještě vyhledal odpověď na otázku!"
            },
            choiceC = new ActionChoice
            {
                buttonText = "Omluvit se a schovat ho",
                vydrzCost = -5,
                znamkaChange = 0f,
                maturitaGain = 1,
                catchRiskPercent = 0f,
                resultDialogue = "Učitelka ocenila, že jsi mobil bez řečí schoval."
            }
        });

        // 9. Úkol ve skupině (Projekt)
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Začíná skupinový projekt! Je potřeba rozdělit úlohy v týmu.",
            choiceA = new ActionChoice
            {
                buttonText = "Vést tým a odpracovat",
                vydrzCost = -25,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Převzal jsi vedení a projekt dopadl na jedničku!"
            },
            choiceB = new ActionChoice
            {
                buttonText = "Stáhnout hotový projekt",
                vydrzCost = -5,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 40f,
                resultDialogue = "Stáhl jsi hotovou práci z internetu a nikdo nic nepoznal."
            },
            choiceC = new ActionChoice
            {
                buttonText = "Nechat to na ostatních",
                vydrzCost = 20,
                znamkaChange = 0f,
                maturitaGain = 1,
                catchRiskPercent = 0f,
                resultDialogue = "Ostatní to odmakali za tebe a tvé jméno tam přidali."
            }
        });

        // 10.Inspekce ve třídě
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Do třídy vešla školní inspekce a učitelka je viditelně nervózní.",
            choiceA = new ActionChoice
            {
                buttonText = "Vzorně spolupracovat",
                vydrzCost = -20,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Zachránil jsi učitelce pověst! Bude ti do konce roku vděčná."
            },
            choiceB = new ActionChoice
            {
                buttonText = "Položit drzou otázku",
                vydrzCost = -5,
                znamkaChange = 0.2f,
                maturitaGain = 1,
                catchRiskPercent = 60f,
                resultDialogue = "Ztrapnil jsi učitelku před inspekcí. To si zapamatuje..."
            },
            choiceC = new ActionChoice
            {
                buttonText = "Tichounce sedět",
                vydrzCost = 0,
                znamkaChange = 0f,
                maturitaGain = 1,
                catchRiskPercent = 0f,
                resultDialogue = "Byl jsi nenápadný a hodina proběhla v klidu."
            }
        });

        // 11. Únava při náročné látce
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Probíraná látka je extrémně náročná a ty cítíš velkou únavu.",
            choiceA = new ActionChoice
            {
                buttonText = "Zatnout zuby a vnímat",
                vydrzCost = -20,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Překonal jsi únavu a zvládl pochopit i těžkou látku."
            },
            choiceB = new ActionChoice
            {
                buttonText = "Zavřít oči a usnout",
                vydrzCost = 35,
                znamkaChange = 0f,
                maturitaGain = -5,
                catchRiskPercent = 40f,
                resultDialogue = "Probudil ses odpočatý, ale utekl ti kompletní výklad."
            },
            choiceC = new ActionChoice
            {
                buttonText = "Omluvit se na WC",
                vydrzCost = 20,
                znamkaChange = 0f,
                maturitaGain = 0,
                catchRiskPercent = 0f,
                resultDialogue = "Opláchl ses vodou na chodbě a nabral trochu síly."
            }
        });

        // 12. Oprava známek v testu
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Učitelka rozdává opravené testy a ty vidíš na papíře špatnou známku.",
            choiceA = new ActionChoice
            {
                buttonText = "Přihlásit se na opravu",
                vydrzCost = -15,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Učitelka ocenila snahu a domluvili jste se na opravě."
            },
            choiceB = new ActionChoice
            {
                buttonText = "Smlouvat neoprávněně body",
                vydrzCost = -5,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 45f,
                resultDialogue = "Ukecal jsi ji, že ti špatně sečetla body!"
            },
            choiceC = new ActionChoice
            {
                buttonText = "Hodit test do tašky",
                vydrzCost = 10,
                znamkaChange = 0f,
                maturitaGain = 0,
                catchRiskPercent = 0f,
                resultDialogue = "Mávnul jsi nad tím rukou. Hlavně že to neřeší."
            }
        });

        // 13. Školní kalkulačka a rýsovací pomůcky
        battleManager.situationDatabase.Add(new SchoolSituation
        {
            titleText = "Učitelka hlásí kontrolu rýsovacích pomůcek a kalkulaček.",
            choiceA = new ActionChoice
            {
                buttonText = "Spočítat vše z hlavy",
                vydrzCost = -25,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 0f,
                resultDialogue = "Předvedl jsi skvělou mentální matematiku a učitelka smeká!"
            },
            choiceB = new ActionChoice
            {
                buttonText = "Tvrdit, že ti ji ukradli",
                vydrzCost = 0,
                znamkaChange = -0.5f,
                maturitaGain = 3,
                catchRiskPercent = 50f,
                resultDialogue = "Příběh byl přitažený za vlasy, ale učitelka ti dala milost."
            },
            choiceC = new ActionChoice
            {
                buttonText = "Půjčit si od souseda",
                vydrzCost = -5,
                znamkaChange = -0.1f,
                maturitaGain = 1,
                catchRiskPercent = 0f,
                resultDialogue = "Soused ti půjčil tužku a tiše jste to prošli."
            }
        });
    }
}
