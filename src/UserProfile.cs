/*
 * Keeps one shared user profile, created on first access to instance, whose user id and name are
 * plain public fields.
 */
using System.Windows.Forms;

namespace torrelio
{
	/// <summary>
	/// 静的なユーザプロフィールを保持する
	/// </summary>
	public class UserProfile
	{

		public static UserProfile instance
		{
			get
			{
				if (UserProfile._profile == null)
				{
					UserProfile._profile = new UserProfile();
				}
				return UserProfile._profile;
			}
		}
		private static UserProfile _profile ;//静的なデータとして保持する


		public string userId ;
		public string userName ;

		public UserProfile()
		{
		}
	}
}
