/*
 * Declares a delegate that returns nothing and receives the open action as an Action argument.
 */
using System;

namespace VALROVIA.MoreGames
{
    public delegate void WrapOpenAction(Action m_OpenAction);
}
