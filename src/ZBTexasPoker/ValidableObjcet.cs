namespace ZBTexasPoker
{
	public class ValidableObjcet
	{
		private long lastSyncTime;

		public ValidableObjcet(){

		}

		/// <summary>
		/// Is the validate.
		/// </summary>
		/// <returns><c>true</c>, if valid, <c>false</c> otherwise.</returns>
		/// <param name="syncTime">Sync time.</param>
		public bool isValidate(long syncTime){
			// The check passes only when no setSync has run since the caller took its stamp from
			// getLastSyncTime.
			return lastSyncTime == syncTime;
		}

		/// <summary>
		/// Sets the sync.
		/// </summary>
		/// <param name="syncTime">Sync time.</param>
		public void setSync(long syncTime){
			lastSyncTime = syncTime;
		}

		/// <summary>
		/// Gets the last sync time.
		/// </summary>
		/// <returns>The last sync time.</returns>
		public long getLastSyncTime(){
			return lastSyncTime;
		}
	}
}
