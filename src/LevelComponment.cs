using UnityEngine;

namespace SydaTia.Game
{	
	public class LevelComponment : MonoBehaviour
	{
		private LevelControl m_LevelControl;

		public LevelControl levelControl
		{
			get
			{
				return this.m_LevelControl;
			}
			set
			{
				m_LevelControl = value;

				OnLevelComponmentInit();
			}
		}

		public bool isLevelRunning
		{
			get
			{
				if(m_LevelControl == null)
				{
					return false;
				}

				return levelControl.m_IsRunning;
			}
		}

		protected virtual void OnLevelComponmentInit()
		{
			
		}

		/// <summary>
		/// 关卡初始化
		/// </summary>
		public virtual void OnLevelInit()
		{
			
		}

		/// <summary>
		///  关卡开始运行
		/// </summary>
		public virtual void OnLevelStart()
		{
			
		}

		/// <summary>
		///  关卡运行逻辑
		/// </summary>
		public virtual void OnLevelPlaying(float deltaTime)
		{
			
		}


        /// <summary>
        /// 破碎处理
        /// </summary>
        public virtual void OnLevelDying()
        {

        }

        /// <summary>
        /// 死亡后复活（关卡即将复活）
        /// </summary>
        public virtual void OnLevelRevive()
        {
            
        }

		/// <summary>
		///  关卡暂停
		/// </summary>
		public virtual void OnLevelPause()
		{
			
		}

		/// <summary>
		///  关卡继续
		/// </summary>
		public virtual void OnLevelResume()
		{
			
		}


		/// <summary>
		///  关卡over
		/// </summary>
		public virtual void OnLevelOver()
		{

        }			

		/// <summary>
		/// 书居清理时候使用
		/// </summary>
		public virtual void OnLevelClean()
		{
			
		}
	}
}
