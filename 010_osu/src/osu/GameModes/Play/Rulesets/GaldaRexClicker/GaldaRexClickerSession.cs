namespace osu.GameModes.Play.Rulesets.GaldaRexClicker
{
    /// <summary>
    /// Small client-side session model used by the Mr. Ladybug Clicker mode.
    ///
    /// Keep this intentionally simple and deterministic: it stores the
    /// accumulated clicks in the current play session.
    /// </summary>
    public class GaldaRexClickerSession
    {
        /// <summary>
        /// Total clicks accumulated in the current session.
        /// </summary>
        public decimal Clicks { get; set; }

        /// <summary>
        /// Unique session identifier.
        /// </summary>
        public string SessionId { get; set; } = "";
    }
}
