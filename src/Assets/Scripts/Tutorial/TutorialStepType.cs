/*
 * Kinds of tutorial step; SelectOtherBooster is its sole value.
 */
namespace Assets.Scripts.Tutorial
{
    public enum TutorialStepType
    {
        SelectOtherBooster
    }
}
