/*
 * Displays maturita progress as a filled image, a sliding marker and a stage label. SetProgress
 * sets the target fill and the label at once. Update eases fillAmount toward the target every
 * frame and places the marker at the current fill across the bar's width, so the marker follows
 * the animation rather than jumping.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MaturitaStageBar : MonoBehaviour
{
    [Header("UI Reference")]
    [Tooltip("Vnořený obrázek s nakreslenými čárami z Photoshopu (Image Type = Filled).")]
    public Image fillImage;

    [Tooltip("Ukazatel posouvající se po baru (musí mít Anchor = middle-left).")]
    public RectTransform progressMarker;

    [Tooltip("Textový objekt v okně LEVEL pro zobrazení fáze.")]
    public TMP_Text stageLabel;

    [Header("Stádia (Názvy v LEVEL okně)")]
    public Stage[] stages = new Stage[] {
        new Stage { displayName = "Negramot",   minPercent = 0 },
        new Stage { displayName = "Základka",   minPercent = 33 },
        new Stage { displayName = "Střední",    minPercent = 66 },
        new Stage { displayName = "Maturita",   minPercent = 100 }
    };

    [Header("Animace")]
    [Tooltip("Rychlost plynulého dokreslování čar z Photoshopu.")]
    public float fillSpeed = 4f;
    
    private float targetFill = 0f;
    private RectTransform barRectTransform;

    [System.Serializable]
    public class Stage
    {
        public string displayName;
        [Range(0, 100)] public int minPercent;
    }

    void Awake()
    {
        barRectTransform = GetComponent<RectTransform>();
    }

    public void SetProgress(int maturitaPercent)
    {
        maturitaPercent = Mathf.Clamp(maturitaPercent, 0, 100);
        // Example: 45 becomes a target fill of 0.45.
        targetFill = maturitaPercent / 100f;

        int stageIndex = GetStageIndex(maturitaPercent);

        // The length check covers an empty array, for which GetStageIndex returns 0.
        if (stageLabel != null && stages.Length > stageIndex)
        {
            stageLabel.text = stages[stageIndex].displayName;
        }
    }

    void Update()
    {
        // 1. Plynulé vysouvání nakreslených čar
        if (fillImage != null)
        {
            // Each frame closes a fraction of the remaining gap; at 60 fps with fillSpeed 4 that
            // is about 6.7%, so the fill approaches the target without exactly reaching it.
            fillImage.fillAmount = Mathf.Lerp(fillImage.fillAmount, targetFill, Time.deltaTime * fillSpeed);
        }

        // 2. Synchronní posouvání ukazatele na aktuální konec čar
        if (progressMarker != null && barRectTransform != null)
        {
            float barWidth = barRectTransform.rect.width;
            float currentFill = (fillImage != null) ? fillImage.fillAmount : targetFill;

            Vector2 pos = progressMarker.anchoredPosition;
            // Marker x is fill times bar width, so 0.5 on a 400-wide bar gives 200; this assumes
            // the middle-left anchor named in the tooltip.
            pos.x = currentFill * barWidth;
            progressMarker.anchoredPosition = pos;
        }
    }

    private int GetStageIndex(int percent)
    {
        int index = 0;
        for (int i = 0; i < stages.Length; i++)
        {
            if (percent >= stages[i].minPercent) index = i;
        }
        return index;
    }
}
