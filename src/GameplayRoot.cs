using UnityEngine;
using DG.Tweening;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// 游戏root，游戏如果还需要持续运作也可以写在这里 （logger.e 都是异常数据的打印，需要用Log.i）
    /// </summary>
    public class GameplayRoot : MonoBehaviour
    {
        private bool m_IsGame;
    }
}
