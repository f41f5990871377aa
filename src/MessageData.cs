/*
 * Routes numbered messages to registered handlers. MessageData maps each message number to one
 * MessageTypeMethod, which holds that message's success and error callbacks and the message type's
 * Deserialize method, found by reflection. Callers register and unregister through MessageData,
 * then use GetMsg to deserialize bytes and run the callbacks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SydaTia.Game
{
    public class MessageTypeMethod
    {
        private Type msgType;
        private MethodInfo deserialize;
        private List<CallBackInfo> callbackInfos = new List<CallBackInfo>();

        /// <summary>
        /// Takes the first callback and looks up a public Deserialize(byte[]) on the message type;
        /// if there is none, Deserialize returns null.
        /// </summary>
        public MessageTypeMethod(Type msgType, Delegate callback, Delegate errCallBack = null, bool isOnce = false)
        {
            this.msgType = msgType;
            CallBackInfo info = new CallBackInfo();
            info.successDel = callback;
            info.errorDel = errCallBack;
            info.Is_Once = isOnce;
            callbackInfos.Add(info);

            MethodInfo method = msgType.GetMethod("Deserialize", new Type[] { typeof(byte[]) });
            if (method != null)
            {
                deserialize = method;
            }
        }

        public void AddCallBack(Delegate callback, Delegate errCallBack = null, bool isOnce = false)
        {
            CallBackInfo info = new CallBackInfo();
            info.successDel = callback;
            info.errorDel = errCallBack;
            info.Is_Once = isOnce;
            //先清空原有的注册函数
            RemoveCallBack(callback != null ? callback : errCallBack);
            callbackInfos.Add(info);
        }

        /// <summary>
        /// Removes at most one entry, the first whose success or error delegate equals the given
        /// one; a null argument removes nothing.
        /// </summary>
        public void RemoveCallBack(Delegate callback)
        {
            if (callback != null)
            {
                for (int i = 0; i < callbackInfos.Count; i++)
                {
                    if (callbackInfos[i].successDel == callback)
                    {
                        callbackInfos.Remove(callbackInfos[i]);
                        break;
                    }

                    if (callbackInfos[i].errorDel != null)
                    {
                        if (callbackInfos[i].errorDel == callback)
                        {
                            callbackInfos.Remove(callbackInfos[i]);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entries flagged as once are not removed when they run; they stay until this is called.
        /// </summary>
        public void RemoveAllOnce()
        {
            for (int i = 0; i < callbackInfos.Count; i++)
            {
                if (callbackInfos[i].Is_Once)
                {
                    callbackInfos.RemoveAt(i);
                    // Steps back so the entry that shifted into slot i is checked too.
                    i--;
                }
            }
        }

        public object Deserialize(byte[] data)
        {
            if (deserialize != null)
            {
                return deserialize.Invoke(msgType, new object[] { data });
            }
            return null;
        }

        public void ExecSuccess(object obj = null)
        {
            CallBackInfo info;
            // Runs the handlers registered when it was called, from a copy, so that one that
            // unregisters itself does not shift the next out of the loop.
            CallBackInfo[] infos = callbackInfos.ToArray();
            for (int i = 0; i < infos.Length; i++)
            {
                info = infos[i];
                // Entries registered with only an error handler are skipped here.
                if (info.successDel != null)
                {
                    info.ExecSuccess(obj);
                }
            }
        }

        public void ExecError(object obj = null)
        {
            CallBackInfo info;
            // Runs the handlers registered when it was called, from a copy, so that one that
            // unregisters itself does not shift the next out of the loop.
            CallBackInfo[] infos = callbackInfos.ToArray();
            for (int i = 0; i < infos.Length; i++)
            {
                info = infos[i];
                // Entries registered with only a success handler are skipped here.
                if (info.errorDel != null)
                {
                    info.ExecError(obj);
                }
            }
        }
    }

    public class MessageData
    {
        internal Dictionary<int, MessageTypeMethod> serverMessages = new Dictionary<int, MessageTypeMethod>();

        /// <summary>
        /// The first registration for a number fixes the type used for deserializing; later ones
        /// with another T only add callbacks.
        /// </summary>
        public void RegisterHandler<T>(int msgNo, GameMsgFunc<T> handle, GameMsgFunc<object> errHandle = null, bool isOnce = false)
        {
            var id = msgNo;
            if (serverMessages.ContainsKey(id))
            {
                serverMessages[id].AddCallBack(handle, errHandle, isOnce);
            }
            else
            {
                MessageTypeMethod methods = new MessageTypeMethod(typeof(T), handle, errHandle, isOnce);
                serverMessages.Add(id, methods);
            }
        }

        public void UnRegister<T>(int cmd, GameMsgFunc<T> handle)
        {
            var msg = GetMsg(cmd);
            if (msg != null)
            {
                msg.RemoveCallBack(handle);
            }
        }

        public void UnRegisterAllOnce(int cmd)
        {
            var msg = GetMsg(cmd);
            if (msg != null)
            {
                msg.RemoveAllOnce();
            }
        }

        /// <summary>
        /// Returns null when nothing is registered for the number.
        /// </summary>
        public MessageTypeMethod GetMsg(int msgNo)
        {
            if (serverMessages.ContainsKey(msgNo))
            {
                return serverMessages[msgNo];
            }

            return null;
        }
    }
}
