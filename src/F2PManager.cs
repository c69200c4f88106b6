/*
 * Gates game content behind a single full-game in-app purchase. Awake requests the configured
 * billing products and reads the saved unlock flag. Once the product list arrives, completed
 * transactions are restored, and TransactionFinishedEvent unlocks the game when a purchased or
 * restored transaction is for the full-game product. The unlocked flag then decides whether
 * ShowUnlockPopup opens the purchase popup and whether IsAvailable allows a city. Billing
 * callbacks are attached only while the component is enabled.
 */
using System;
using System.Collections.Generic;
using com.branevia.retroracers.model.item.game;
using com.branevia.retroracers.model.item.game.city;
using UnityEngine;

using VoxelBusters.NativePlugins;

using UnityEngine.EventSystems;

internal class F2PManager : MonoBehaviour 
{
    /// <summary>
    /// Only this product identifier unlocks the game; transactions for other products are logged
    /// and ignored.
    /// </summary>
    private const string FullGameProductId = "hc_full_game_unlock";

    [SerializeField]
    private EventTrigger m_callTrigger;

    [SerializeField]
    private List<string> m_freeCups;

    [SerializeField]
    private List<string> m_freeCities;

    [SerializeField]
    private List<string> m_freeRaces;

    /// <summary>
    /// Copy of the persisted profile flag, read in Awake and afterwards changed only by UnlockGame,
    /// which also saves it.
    /// </summary>
    private bool m_gameUnlocked;

    private List<BillingProduct> m_products;

    /// <summary>
    /// Raised once, when UnlockGame first switches the game to unlocked.
    /// </summary>
    public event Action OnGameUnlock;

    void Awake()
    {
        m_products = NPSettings.Billing.Products;
        NPBinding.Billing.RequestForBillingProducts(m_products);
        TextLocalization.Init();
        m_gameUnlocked = UserProfilePersistence.Instance.UserProfile.UnlockedFullGame;
    }

    void OnEnable()
    {
        Billing.BillingProductsRequestFinishedEvent += BillingProductsRequestFinishedEvent;
        Billing.TransactionFinishedEvent += TransactionFinishedEvent;
    }

    void OnDisable()
    {
        Billing.BillingProductsRequestFinishedEvent -= BillingProductsRequestFinishedEvent;
        Billing.TransactionFinishedEvent -= TransactionFinishedEvent;
    }

    internal void ShowUnlockPopup()
    {
        if( m_gameUnlocked )
        {
            return;
        }
        // Opens the popup by simulating a click on the serialized EventTrigger; nothing happens
        // once the game is unlocked.
        m_callTrigger.OnPointerClick(null);
    }

    internal void BuyGame()
    {
        Debug.Log("[F2PManager] Buying product...");
        // The outcome is handled in TransactionFinishedEvent, where a PURCHASED state for this id
        // unlocks the game with a popup.
        NPBinding.Billing.BuyProduct(FullGameProductId);
    }

    /// <summary>
    /// An unlocked game allows every city; otherwise a city is allowed only when its ItemId exactly
    /// matches an entry of m_freeCities.
    /// </summary>
    internal bool IsAvailable(City p_city)
    {
        if (m_gameUnlocked)
        {
            return true;
        }
        for(int i=0;i<m_freeCities.Count;i++)
        {
            if( m_freeCities[i].Equals(p_city.ItemId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns early when already unlocked, so repeated PURCHASED or RESTORED transactions raise
    /// OnGameUnlock and save the profile only once. The popup is shown for a new purchase and
    /// suppressed for restores, which are requested after every product-list callback.
    /// </summary>
    private void UnlockGame( bool p_showPopup = true )
    {
        if( !m_gameUnlocked )
        {
            m_gameUnlocked = true;
            OnGameUnlock.SafeCall();
            UserProfilePersistence.Instance.SetUnlockedFullGame(true);
            if( p_showPopup )
            {
                ModalManager.AddModal( TextLocalization.Localize("game_unlocked_title"), TextLocalization.Localize("game_unlocked_text"), null, 1, null );
            }
        }
    }

        #region NATIVIE_PLUGINS

        // A callback registered with the event BillingProductsRequestFinishedEvent.
        void BillingProductsRequestFinishedEvent (List<BillingProduct> _regProductsList, string _error)
        {
            // check for error
            if (string.IsNullOrEmpty (_error))
            {
                Debug.Log ("[F2PManager] Retrieved billing products list. Found " + _regProductsList.Count + " products.");
            }
            else
            {
                Debug.LogError ("[F2PManager] Error retrieving billing products request: " + _error);
            }
            // Restores even when the product request failed, so an already owned full game comes
            // back through a RESTORED transaction and unlocks without a popup.
            NPBinding.Billing.RestoreCompletedTransactions();
        }

        // A callback registered with the event TransactionFinishedEvent.
        void TransactionFinishedEvent (List<BillingTransaction> _finishedTransactions)
        {
            // Every transaction is logged, but only a PURCHASED or RESTORED one for the full-game
            // product changes state.
            Debug.Log("[F2PManager] Transaction finished event. Checking "+_finishedTransactions.Count+" transactions...");

            foreach(BillingTransaction _transaction in _finishedTransactions)
            {
                Debug.Log("[F2PManager]     Checking transaction: "+_transaction);
                switch(_transaction.TransactionState)
                {
                    case eBillingTransactionState.PURCHASED:
                        Debug.Log("[F2PManager]     PURCHASED! (Receipt: "+_transaction.TransactionReceipt+")");

                        if (string.Equals(_transaction.ProductIdentifier, FullGameProductId))
                        {
                            UnlockGame(true);
                        }
                        break;

                    case eBillingTransactionState.FAILED:
                        Debug.Log("[F2PManager]     FAILED "+_transaction.Error+" (Receipt: "+_transaction.TransactionReceipt+")");
                        break;

                    case eBillingTransactionState.RESTORED:                     
                        Debug.Log("[F2PManager]     RESTORED (Receipt: "+_transaction.TransactionReceipt+")");

                        if (string.Equals(_transaction.ProductIdentifier, FullGameProductId))
                        {
                            UnlockGame(false);
                        }
                        break;

                    case eBillingTransactionState.REFUNDED:
                        Debug.Log("[F2PManager]     REFUNDED (Receipt: "+_transaction.TransactionReceipt+")");
                        break;

                    default:
                        Debug.Log("[F2PManager]     INVALID STATE (Receipt: "+_transaction.TransactionReceipt+")");
                        break;
                }
            }
        }

        #endregion

}
