namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// One frame of a replay: the time, the cursor on the 512x384 play field and the buttons held.
    /// </summary>
    public class bReplayFrame
    {
        public int time;
        public float mouseX;
        public float mouseY;
        public pButtonState buttonState;

        public bReplayFrame(int time, float mouseX, float mouseY, pButtonState buttonState)
        {
            this.time = time;
            this.mouseX = mouseX;
            this.mouseY = mouseY;
            this.buttonState = buttonState;
        }
    }
}
