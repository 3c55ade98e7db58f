/*
 * Base for the editor states. Enter and Exit do nothing, and each of the five editor events throws
 * unless a derived state overrides it. An event that reaches a state which does not handle it
 * raises an exception instead of being ignored.
 */
namespace LineArrayPlugin
{
    internal class EditorState : EditorStateBase
    {
        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public virtual void OnEndInsertReceiver()
        {
            // The message names the event, which shows which handler the current state lacks.
            throw new System.Exception("EndInsertReceiver: The derived state should probably do something here.");
        }

        public virtual void OnStartInsertReceiver()
        {
            throw new System.Exception("StartInsertReceiver: The derived state should probably do something here.");
        }

        public virtual void OnSelectedVenueItemChanged()
        {
            throw new System.Exception("SelectedVenueItemChanged: The derived state should probably do something here.");
        }

        public virtual void OnStartInsertAudienceArea()
        {
            throw new System.Exception("StartInsertAudienceArea: The derived state should probably do something here.");
        }

        public virtual void OnEndInsertAudienceArea()
        {
            throw new System.Exception("EndInsertAudienceArea: The derived state should probably do something here.");
        }
    }

}
