/*
 * Holds the player's gold in a singleton, and turns any assignment of zero or less into zero.
 */
using UnityEngine;

namespace ObreFen
{
	public class UserModel : Singleton<UserModel>
	{
		private int mGold;

		public int gold
		{
			get
			{
				return mGold;
			}
			set
			{
				if(mGold == value) return;
				if(value<=0)
				{ 
					mGold = 0;
					return;
				}
				mGold = value;
			}
		}
	}

}
