/// <summary>
/// This just do nothing, but we can poke when another action has ended
/// </summary>
public class ActionIdle : ActionBase
{
    public static ActionIdle actionIdle = new ActionIdle();

    public ActionIdle()
    {
    }

    public override bool Update_LL()
    {
        return true;
    }
}
