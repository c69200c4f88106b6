/*
 * Result objects expose a Status, and ResultCallback receives such a result when it is delivered.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	using UnityEngine;

	public interface Result
	{
		Status getStatus();
	}
	#region Callbacks	
	public interface ResultCallback<R> where R : Result
	{
		void onResult(R arg_Result_1);
	}	
	#endregion
}//namespace Com.Google.Android.Gms.Common.Api
