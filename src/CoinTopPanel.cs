/*
 * Top bar that shows the player's coin and diamond totals and plays the flying-currency collect
 * effect. PlayCoinEff and PlayDiamondEff each move their effect to a world position, clamp the
 * icon count, play the sell sound and launch the animation. When the animation finishes they
 * refresh the totals and then run the optional callback. RefreshUI also puts both effect objects
 * back at their reset local position, since the play methods move them.
 */
using System;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CoinTopPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Text m_TxtCoinNum;

        [SerializeField]
        private Text m_TxtDiamondNum;

        [SerializeField]
        private UICurrencyCollect m_CoinEff;

        [SerializeField]
        private UICurrencyCollect m_DiamondEff;

        protected override void OnUIInit()
        {
            base.OnUIInit();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            RefreshUI();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        public void PlayCoinEff(Vector3 from, int coinEffSize = 3, Action OnComplete = null)
        {
            // from is a world-space position, for example the point where an item was sold.
            m_CoinEff.transform.position = from;
            // The icon count is clamped to the effect's [minIcon, maxIcon] range. If that range is
            // 3–10, a request of 20 becomes 10 and a request of 1 becomes 3.
            if (coinEffSize < m_CoinEff.minIcon)
            {
                coinEffSize = m_CoinEff.minIcon;
            }

            if (coinEffSize > m_CoinEff.maxIcon)
            {
                coinEffSize = m_CoinEff.maxIcon;
            }
            AudioMgr.S.PlaySound(Define.AUDIO_SELL);
            // The displayed totals update only once the icons have arrived, not when the effect
            // starts.
            m_CoinEff.BoombToCollectCurrency(coinEffSize, () =>
            {
                RefreshUI();
                if (OnComplete != null)
                    OnComplete();
            });
        }

        public void PlayDiamondEff(Vector3 from, int coinEffSize = 3, Action OnComplete = null)
        {
            m_DiamondEff.transform.position = from;
            // Same clamping as the coin effect, using the diamond effect's own limits.
            if (coinEffSize < m_DiamondEff.minIcon)
            {
                coinEffSize = m_DiamondEff.minIcon;
            }

            if (coinEffSize > m_DiamondEff.maxIcon)
            {
                coinEffSize = m_DiamondEff.maxIcon;
            }
            AudioMgr.S.PlaySound(Define.AUDIO_SELL);
            m_DiamondEff.BoombToCollectCurrency(coinEffSize, () =>
            {
                RefreshUI();
                if (OnComplete != null)
                    OnComplete();
            });
        }

        public void RefreshUI()
        {
            // Coins are drawn in the short big-number format; diamonds are drawn as a plain
            // integer.
            m_TxtCoinNum.text = GameData.data.m_PlayerData.Coin.BigToShortString(BigIntToShortHelper.ShortType.ShortLine, "");
            m_TxtDiamondNum.text = GameData.data.m_PlayerData.diamond.ToString();
            m_CoinEff.gameObject.ResetLocalPos();
            m_DiamondEff.gameObject.ResetLocalPos();
        }
    }
}
