using GameEngine.Engine.input;
using GameEngine.Racer.Components;

namespace GameEngine.Racer.MockingGames {
    /// <summary>
    /// A mini-game also receives touch and key input through the inherited handler interfaces.
    /// </summary>
    interface IMockingGames : ITouchHandler, IKeyHandler {
        /// <summary>
        /// This hook is thrown when entering the mocking game information popup.
        /// </summary>
        void OnEnter();

        /// <summary>
        /// This hook is thrown when the UI returns and the game info popup has already been exited.
        /// It can be used to display (render) hints when re-entering the minigames menu.
        /// </summary>
        void OnLateEnter();

        /// <summary>
        /// Called when the right-hand menu has been updated.
        /// </summary>
        void OnUpdate(float dt);

        /// <summary>
        /// This hook is thrown when the game info popup is exited.
        /// Not that the popup may be left, due to one of the popup buttons, but also due to the minigame done event. 
        /// The player can not exit the minigame popup manually.
        /// Furthermore, this can only occur, if the IsDone() event is false, because the player has left the minigame menu via
        /// the back button. If the player has exited the minigame, and returns to the menu, the hook OnLateEnter is thrown shortly after this hook.
        /// </summary>
        void OnEarlyLeave();

        /// <summary>
        /// This hook is thrown after the UI has finished all its on-leave steps.
        /// </summary>
        void OnLeave();

        /// <summary>
        /// Is runned while UI is running, to check, if this minigame is done. Make this method true just when
        /// the game is finished, because the first time this method returns true, the OnDone() method will be fired.
        /// </summary>
        /// <returns></returns>
        bool IsDone();

        /// <summary>
        /// This method is executed, when the minigame is finishing.
        /// Minigames should use this method to open up their game specific popup.
        /// When the game finishes the IsDone() method should return true
        /// </summary>
        /// <returns>True if the minigame could be started at all.</returns>
        bool OnDone();

        /// <summary>
        /// Optional position for a test render; both default to 0.
        /// </summary>
        void OnRenderTest(float x = 0, float y = 0);

        /// <summary>
        /// Sets the InkObject the mini-game belongs to.
        /// </summary>
        void SetParent(InkObject parent);
    }

}
