/*
 * Pairs a success and an error delegate, each run late-bound with one object argument; Is_Once is
 * a flag stored alongside them.
 */
using System;

namespace SydaTia.Game
{
    public delegate void GameMsgFunc<T>(T msg);

    public class CallBackInfo
    {
        public Delegate successDel;
        public Delegate errorDel;
        public bool Is_Once;

        public void ExecSuccess(object obj)
        {
            // DynamicInvoke matches the argument to the delegate's parameter only at run time, so
            // a wrong argument type fails here rather than when compiling.
            successDel.DynamicInvoke(obj);
        }

        public void ExecError(object obj)
        {
            errorDel.DynamicInvoke(obj);
        }
    }
}
