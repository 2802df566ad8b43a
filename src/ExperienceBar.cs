/*
 * Shows the player's level and experience by feeding ExperienceManager's values into a CounterText
 * and sizing a sprite bar from the counter's shown value. OnEnable hooks the formatter and
 * callbacks and refreshes once; OnDisable unhooks them. Since the bar follows OnValueChanged, it
 * grows step by step with the counter's animation.
 */
using DG.Tweening;
using UnityEngine;

public class ExperienceBar : MonoBehaviour
{
    private const float MIN_SIZE_BAR = 2;
    private const float MAX_SIZE_BAR = 40;

    [SerializeField]
    private ShadowTextMesh LevelText;
    [SerializeField]
    private CounterText experienceText;
    [SerializeField]
    private tk2dSprite experienceBar;

    private DG.Tweening.Tween flightTextTweenCache;

    private DG.Tweening.Tween flightTextTween
    {
        set 
        {
            DOEAnimation.SetTween(ref flightTextTweenCache, value);
        }
    }

    void OnEnable()
    {
        experienceText.Formatter = formatter;
        experienceText.OnValueChanged += onValueChanged;
        ExperienceManager.OnExperienceChanged += onExperienceChanged;
        ExperienceManager.OnLevelChanged += onExperienceChanged;
        onExperienceChanged();
    }

    void OnDisable()
    {
        experienceText.OnValueChanged -= onValueChanged;
        ExperienceManager.OnExperienceChanged -= onExperienceChanged;
        ExperienceManager.OnLevelChanged -= onExperienceChanged;
    }

    private static string formatter(int value)
    {
        int dest = ExperienceManager.GetLevelsDestination();
        // A negative destination means there is no next level.
        if (dest < 0)
            return "Max level";
        return value + "/" + dest;
    }

    private void onExperienceChanged()
    {
        float exp = ExperienceManager.Experience;
        LevelText.setText(ExperienceManager.Level+"");
        // Drops and unchanged values are shown at once; only gains animate.
        if (exp <= experienceText.OldValue)
        {
            experienceText.SetWithoutAnimation((int) exp);
        }
        else
        {
            experienceText.SetWithAnimation((int) exp);
        }
    }

    private void onValueChanged(int value)
    {
        float dest = ExperienceManager.GetLevelsDestination();
        float size = 0;
        // Zero or negative destination leaves size 0. Example: value 50 of 100 gives 2 + 38 * 50 /
        // 100 = 21.
        if (dest > 0)
        {
            size = MIN_SIZE_BAR + (MAX_SIZE_BAR - MIN_SIZE_BAR) * value / dest;
        }
        experienceBar.scale = new Vector3(size, 1, 1);
    }
}
