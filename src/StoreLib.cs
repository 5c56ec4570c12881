/*
 * Runs a purchase through AppBillingSystem and turns its result code into a bool, true only for
 * resultSuccess. That bool is passed, together with the item index, to the caller's delegate.
 */
using UnityEngine;

public class StoreLib : MonoBehaviour 
{
	public delegate void OnResultDelegate(bool succeed, int idx);
	
	public const int resultNone    = 0;
	public const int resultSuccess = 1;
	public const int resultFailed  = 2;
	
	private OnResultDelegate onResult;
	

	public void BuyItem(int idx, OnResultDelegate proc)
	{
		onResult = proc;
		GetComponent<AppBillingSystem>().Purchase(idx, delegate(int iResult) { onResult(iResult == resultSuccess, idx); });
	}
}
