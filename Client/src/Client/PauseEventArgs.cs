namespace Client{
    /// <summary>
    /// Data associated with the Play/Pause events.
    /// </summary>
    public class PauseEventArgs
    {
        /// <summary>
        /// Both states are fixed at construction; the private parameterless constructor stops
        /// instances without them.
        /// </summary>
        private TimeControlStateValue newState;
        private TimeControlStateValue previousState;

        public PauseEventArgs(TimeControlStateValue newState, TimeControlStateValue previousState){
            this.newState = newState;
            this.previousState = previousState;
        }

        private PauseEventArgs(){ }

        /// <summary>
        /// The State that we are moving to.
        /// </summary>
        public TimeControlStateValue NewState {
            get { return newState; }
        }

        /// <summary>
        /// The State that we are moving from.
        /// </summary>
        public TimeControlStateValue PreviousState {
            get { return previousState; }
        }
    }
}
