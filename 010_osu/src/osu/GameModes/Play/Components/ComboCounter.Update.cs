/*
 * The counter follows the player's combo: each update a rise is shown through OnIncrease and a drop
 * (a break) through OnDecrease, which shows the new combo at once.
 */
namespace osu.GameModes.Play.Components
{
    public partial class ComboCounter
    {
        internal virtual void Update()
        {
            if (hitCombo > displayCombo)
                OnIncrease(hitCombo);
            else if (hitCombo < displayCombo)
                OnDecrease(hitCombo);
        }

        protected virtual void OnDecrease(int currentCombo)
        {
            displayCombo = currentCombo;
            s_hitCombo.Text = s_hitCombo2.Text = GetComboString();
        }

        internal virtual void EnsureVisible()
        {
            if (s_hitCombo.CurrentAlpha == 0)
                SlideIn();
        }
    }
}
