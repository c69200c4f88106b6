/*
 * Stand-in for the VoxelBusters native plug-in's billing (VoxelBusters.NativePlugins): a store that
 * is reachable but where nothing is ever paid. RequestForBillingProducts answers with the products
 * asked for; BuyProduct answers with a FAILED transaction; RestoreCompletedTransactions finds
 * nothing. Answers come as the static events, on the next frame, as the store's do. Only test code
 * may make the store answer paid, through Billing.TestOnlyAnswerPaid. The product list comes from
 * the plug-in's settings asset, loaded from the game's data as "NPSettings" (empty when absent).
 */
using System;
using System.Collections.Generic;
using PluginSupport;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		private static readonly Billing m_billing = new Billing();
		private static readonly Sharing m_sharing = new Sharing();

		public static Billing Billing
		{
			get { return m_billing; }
		}

		public static Sharing Sharing
		{
			get { return m_sharing; }
		}
	}

	public class NPSettings : ScriptableObject
	{
		[SerializeField]
		private BillingSettings m_billingSettings = new BillingSettings();

		private static NPSettings m_instance;

		public static BillingSettings Billing
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = Resources.Load("NPSettings") as NPSettings;
					if (m_instance == null)
					{
						m_instance = CreateInstance<NPSettings>();
					}
				}
				return m_instance.m_billingSettings;
			}
		}
	}

	[Serializable]
	public class BillingSettings
	{
		[SerializeField]
		private List<BillingProduct> m_products = new List<BillingProduct>();

		public List<BillingProduct> Products
		{
			get { return m_products; }
		}
	}

	[Serializable]
	public class BillingProduct
	{
		[SerializeField]
		private string m_productIdentifier;

		public string ProductIdentifier
		{
			get { return m_productIdentifier; }
		}
	}

	public enum eBillingTransactionState
	{
		PURCHASED,
		FAILED,
		RESTORED,
		REFUNDED
	}

	public class BillingTransaction
	{
		public string ProductIdentifier { get; private set; }
		public eBillingTransactionState TransactionState { get; private set; }
		public string TransactionReceipt { get; private set; }
		public string Error { get; private set; }

		internal BillingTransaction(string p_productId, eBillingTransactionState p_state, string p_receipt, string p_error)
		{
			ProductIdentifier = p_productId;
			TransactionState = p_state;
			TransactionReceipt = p_receipt;
			Error = p_error;
		}

		public override string ToString()
		{
			return string.Format("[BillingTransaction: ProductIdentifier={0}, TransactionState={1}, TransactionReceipt={2}, Error={3}]",
				ProductIdentifier, TransactionState, TransactionReceipt, Error);
		}
	}

	public class Billing
	{
		public delegate void BillingProductsRequestCompletion(List<BillingProduct> p_products, string p_error);

		public delegate void TransactionCompletion(List<BillingTransaction> p_transactions);

		public static event BillingProductsRequestCompletion BillingProductsRequestFinishedEvent;

		public static event TransactionCompletion TransactionFinishedEvent;

		private static bool m_answerPaid;
		private static readonly List<string> m_paidProducts = new List<string>();
		private static int m_receiptCount;

		/// <summary>
		/// TEST ONLY: nothing in the game, its data, settings or start options may set this. While
		/// true, BuyProduct succeeds (PURCHASED) and RestoreCompletedTransactions finds the products
		/// bought since; setting it back to false forgets them.
		/// </summary>
		public static bool TestOnlyAnswerPaid
		{
			get
			{
				return m_answerPaid;
			}
			set
			{
				m_answerPaid = value;
				if (!value)
				{
					m_paidProducts.Clear();
				}
			}
		}

		public void RequestForBillingProducts(List<BillingProduct> p_products)
		{
			List<BillingProduct> _found = new List<BillingProduct>();
			if (p_products != null)
			{
				_found.AddRange(p_products);
			}
			Debug.Log("[Billing] Store asked for " + _found.Count + " products: " + string.Join(", ", _found.ConvertAll(p => p.ProductIdentifier)));
			NextFrame.Run(() =>
			{
				if (BillingProductsRequestFinishedEvent != null)
				{
					BillingProductsRequestFinishedEvent(_found, null);
				}
			});
		}

		public void BuyProduct(string p_productId)
		{
			BillingTransaction _transaction;
			if (m_answerPaid)
			{
				if (!m_paidProducts.Contains(p_productId))
				{
					m_paidProducts.Add(p_productId);
				}
				_transaction = new BillingTransaction(p_productId, eBillingTransactionState.PURCHASED, NewReceipt(p_productId), null);
			}
			else
			{
				_transaction = new BillingTransaction(p_productId, eBillingTransactionState.FAILED, null, "Payment not completed for " + p_productId + ": the store is not paid.");
			}
			Debug.Log("[Billing] Purchase of " + p_productId + ": " + _transaction.TransactionState);
			RaiseTransactions(new List<BillingTransaction> { _transaction });
		}

		public void RestoreCompletedTransactions()
		{
			List<BillingTransaction> _restored = new List<BillingTransaction>();
			if (m_answerPaid)
			{
				foreach (string _productId in m_paidProducts)
				{
					_restored.Add(new BillingTransaction(_productId, eBillingTransactionState.RESTORED, NewReceipt(_productId), null));
				}
			}
			Debug.Log("[Billing] Restore found " + _restored.Count + " completed transactions");
			RaiseTransactions(_restored);
		}

		private static string NewReceipt(string p_productId)
		{
			m_receiptCount++;
			return "receipt-" + p_productId + "-" + m_receiptCount;
		}

		private static void RaiseTransactions(List<BillingTransaction> p_transactions)
		{
			NextFrame.Run(() =>
			{
				if (TransactionFinishedEvent != null)
				{
					TransactionFinishedEvent(p_transactions);
				}
			});
		}
	}
}
