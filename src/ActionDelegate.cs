/// <summary>
/// Action to do the delegate
/// </summary>
public class ActionDelegate : ActionBase
{
    public delegate bool BoolDelegate();
    public delegate void VoidDelegate();

    public bool m_DoAction;

    public event BoolDelegate DoActionEvent;
    public event VoidDelegate StartActionEvent;
    public event VoidDelegate EndActionEvent;

    public ActionDelegate()
    {
    }

    public override void StartAction()
    {
        if (StartActionEvent != null)
            StartActionEvent();

        m_DoAction = true;
    }

    public override bool Update_LL()
    {
        // When the last DoActionEvent call returned false, this update ends the action, so it
        // stops one frame after the delegate asks to.
        if (!m_DoAction)
        {
            EndAction();
            return false;
        }

        // With no handler the action ends on the next update; with several handlers, the last
        // handler's result decides.
        if (DoActionEvent != null)
            m_DoAction = DoActionEvent();
        else
            m_DoAction = false;

        return true;
    }

    public override void EndAction()
    {
        if (EndActionEvent != null)
            EndActionEvent();
    }
}
