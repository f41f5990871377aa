/*
 * Displays one level-up reward amount as "+ " followed by its short-format number.
 */
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
	public class LevelRewardItem : MonoBehaviour
	{
		[SerializeField] private Image m_Img;
		[SerializeField] private Text m_TxtNum;

		#region public funtion
		public void SetReward(int reward, long num)
		{
			// Only the text is set; the `reward` argument is not read.
			m_TxtNum.text = string.Format("+ {0}", BigIntToShortHelper.BigToShortString(num, BigIntToShortHelper.ShortType.ShortLine));
		}
		#endregion
	}
}
