/*
 * Carries a single public Message string, which the constructor leaves unset.
 */
namespace torrelio{
	public class KeyValidatedEventArgs
	{
		public KeyValidatedEventArgs(){
		}
		
		public string Message;
	}
}
