// Stand-in for the app store's billing plug-in (not its code): it takes a purchase and answers a
// second later, as the plug-in answers once the store has replied: unpaid (failed), unless a
// test's own call has set it to pay.
using UnityEngine;

public class AppBillingSystem : MonoBehaviour
{
	public delegate void OnPurchaseResult(int iResult);

	/// <summary>Set only by a test: the store then takes the payment.</summary>
	public static bool s_bPay;

	OnPurchaseResult m_onResult;
	float m_fAnswerTime;

	public void Purchase(int iItem, OnPurchaseResult onResult)
	{
		m_onResult = onResult;
		m_fAnswerTime = Time.time + 1;
	}

	void Update()
	{
		if (m_onResult == null || Time.time < m_fAnswerTime)
			return;
		OnPurchaseResult onResult = m_onResult;
		m_onResult = null;
		onResult(s_bPay ? StoreLib.resultSuccess : StoreLib.resultFailed);
	}
}
