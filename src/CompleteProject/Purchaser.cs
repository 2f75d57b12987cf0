/*
 * Sells two non-consumable unlocks through Unity Purchasing and keeps the game's saved ownership
 * flags LUnB and TSB in step with the store. Setup starts the asynchronous initialization once,
 * and registers each general product ID with its per-store IDs. The store answers in OnInitialized
 * or OnInitializeFailed, and BuyProductID and RestorePurchases do no work until OnInitialized has
 * filled both static references. A purchase or restore arrives later in ProcessPurchase, which
 * sets the matching flag, raises the matching event, saves and shows a toast whose wording depends
 * on purchaseState. On Android, OnInitialized also grants or withdraws the flags according to the
 * receipts the store reports.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Only ProcessPurchase reads this, to choose between the bought and the restored wording
        /// of its toast.
        /// </summary>
        private enum PurchaseState {
            Buy, Restore
        }

        /// <summary>
        /// Setup sets Restore and the two Buy methods set Buy, and nothing else in the class
        /// changes it. Once a Buy method has run, every later delivery in that session therefore
        /// gets the bought wording.
        /// </summary>
        private PurchaseState purchaseState;

        /// <summary>
        /// Each product has one general ID used throughout the code and one store-specific ID per
        /// store. InitializePurchasing pairs them, and ProcessPurchase and OnInitialized match
        /// products by the general ID only.
        /// </summary>
        private static string kProductIDUnlockCampaignNonConsumable = "UnlockCampaign";
        private static string kProductNameAppleUnlockCampaignNonConsumable =  "unlock_campaign_ios";
        private static string kProductNameGooglePlayUnlockCampaignNonConsumable =  "unlock_campaign_android";
        private static string kProductNameWindowsStoreUnlockCampaignNonConsumable =  "unlock_campaign_win";

        private static string kProductIDTelekineticSkinNonConsumable = "TelekineticSkin";
        private static string kProductNameAppleTelekineticSkinNonConsumable =  "telekinetic_skin_ios";
        private static string kProductNameGooglePlayTelekineticSkinNonConsumable =  "telekinetic_skin_android";
        private static string kProductNameWindowsStoreTelekineticSkinNonConsumable =  "telekinetic_skin_win";

        /// <summary>
        /// Raised when the matching flag becomes true, both from ProcessPurchase and from the
        /// Android receipt sync in OnInitialized; no event is raised when a flag is cleared.
        /// </summary>
        public event Action OnUnlockCampaignBought;
        public event Action OnTelekineticSkinBought;

        /// <summary>
        /// Static, so the references outlive this instance and are shared by every Purchaser. Setup
        /// and InitializePurchasing skip initialization once they are set.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        public void Setup()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Purchases processed during set-up are treated as restorations.
                purchaseState = PurchaseState.Restore;
                InitializePurchasing();
            }
        }

        /// <summary>
        /// Both products are registered as NonConsumable, so they stay owned once bought, and they
        /// are what a restore or the receipts at startup report.
        /// </summary>
        public void InitializePurchasing() 
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct(kProductIDUnlockCampaignNonConsumable, ProductType.NonConsumable, new IDs{
                { kProductNameAppleUnlockCampaignNonConsumable, AppleAppStore.Name },
                { kProductNameGooglePlayUnlockCampaignNonConsumable, GooglePlay.Name },
                { kProductNameWindowsStoreUnlockCampaignNonConsumable, WinRT.Name }
            });
            builder.AddProduct(kProductIDTelekineticSkinNonConsumable, ProductType.NonConsumable, new IDs{
                { kProductNameAppleTelekineticSkinNonConsumable, AppleAppStore.Name },
                { kProductNameGooglePlayTelekineticSkinNonConsumable, GooglePlay.Name },
                { kProductNameWindowsStoreTelekineticSkinNonConsumable, WinRT.Name }
            });

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        /// <summary>
        /// OnInitialized is the only place that assigns these, and it assigns both, so this is a
        /// check that that callback has run.
        /// </summary>
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyUnlockCampaign()
        {
            // Set before the purchase starts because the outcome arrives later in ProcessPurchase,
            // which reads this value to show the bought rather than the restored toast.
            purchaseState = PurchaseState.Buy;
            BuyProductID(kProductIDUnlockCampaignNonConsumable);
        }

        public void BuyTelekineticSkin()
        {
            // Same reason as in BuyUnlockCampaign: the state must be Buy before the asynchronous
            // result comes back.
            purchaseState = PurchaseState.Buy;
            BuyProductID(kProductIDTelekineticSkinNonConsumable);
        }

        /// <summary>
        /// Every failure here is only written to the log. The caller gets no return value and no
        /// event is raised, so code waiting on OnUnlockCampaignBought or OnTelekineticSkinBought
        /// sees nothing happen.
        /// </summary>
        void BuyProductID(string productId)
        {
            try
            {
                // If the stores throw an unexpected exception, use try..catch to protect my logic here.
                if (IsInitialized())
                {
                    // ... look up the Product reference with the general product identifier and the Purchasing 
                    // system's products collection.
                    Product product = m_StoreController.products.WithID(productId);

                    // If the look up found a product for this device's store and that product is ready to be sold ... 
                    if (product != null && product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                        m_StoreController.InitiatePurchase(product);
                    }
                    // Otherwise ...
                    else
                    {
                        // ... report the product look-up failure situation  
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
                // Otherwise ...
                else
                {
                    // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer 
                    // or retrying initialization.
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                }
            }
            // Complete the unexpected exception handling ...
            catch (Exception e)
            {
                // ... by reporting any unexpected exception for later diagnosis.
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        }


        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer || 
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;

            // IsInitialized is always true here because both references were just assigned, so the
            // platform is the deciding condition. The sync runs both ways. If LUnB is false and a
            // receipt is present, the flag is set, saved, toasted and the event raised. If LUnB is
            // true and there is no receipt, the flag is cleared, saved and toasted without any
            // event.
            if (IsInitialized() && Application.platform == RuntimePlatform.Android)
            {
                // On Android, sync the saved unlock flags with the store receipts.

                var reUnlockCampaign = m_StoreController.products.WithID(kProductIDUnlockCampaignNonConsumable);

                // A product that the lookup does not find is treated like one without a receipt,
                // so it falls to the branch that clears LUnB.
                if (reUnlockCampaign != null && reUnlockCampaign.hasReceipt)
                {
                    // Acting only while the flag is still false means owners whose flag is already
                    // saved see no repeated toast or event on each launch.
                    if (!GameController.instance.global.LUnB) {
                        GameController.instance.global.LUnB = true;
                        Global.Save(GameController.instance.global, true);

                        Toast.ShowAppend(L.unlockCampaignBought, 5f);

                        if (OnUnlockCampaignBought != null) {
                            OnUnlockCampaignBought();
                        }
                    }
                }
                else if (GameController.instance.global.LUnB) {
                    // No event is raised on withdrawal, so listeners that reacted to
                    // OnUnlockCampaignBought are not told of this change.
                    GameController.instance.global.LUnB = false;
                    Global.Save(GameController.instance.global, true);
                    Toast.ShowAppend(L.unlockCampaignCancelled, 5f);
                }

                // The same two-way sync as for the campaign unlock, applied to TSB.
                var reTelekineticSkin = m_StoreController.products.WithID(kProductIDTelekineticSkinNonConsumable);

                if (reTelekineticSkin != null && reTelekineticSkin.hasReceipt)
                {
                    if (!GameController.instance.global.TSB) {
                        GameController.instance.global.TSB = true;
                        Global.Save(GameController.instance.global, true);
                        Toast.ShowAppend(L.telekineticSkinBought, 5f);

                        if (OnTelekineticSkinBought != null) {
                            OnTelekineticSkinBought();
                        }
                    }
                }
                else if (GameController.instance.global.TSB){
                    GameController.instance.global.TSB = false;
                    Global.Save(GameController.instance.global, true);
                    Toast.ShowAppend(L.telekineticSkinCancelled, 5f);
                }
            }
        }


        /// <summary>
        /// Only logs the reason. The references stay null, so IsInitialized remains false and a
        /// later Setup call attempts initialization again.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Called by Unity Purchasing for each delivered transaction, whether it came from a
        /// purchase or a restore. The delivered product's general ID is compared ordinally with the
        /// two known IDs. The matching flag is set first, so event listeners already see it as
        /// true. The state is then saved, logged and sent to analytics, and a toast chosen by
        /// purchaseState is shown.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockCampaignNonConsumable, StringComparison.Ordinal))
            {
                GameController.instance.global.LUnB = true;

                if (OnUnlockCampaignBought != null) {
                    OnUnlockCampaignBought();
                }

                Global.Save(GameController.instance.global, true);
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                GameController.instance.gaLogEvent("Purchaser", "ProcessPurchase",
                    string.Format("PASS. Product: '{0}'", args.purchasedProduct.definition.id), 1);

                // Right after Setup the state is Restore, so transactions that arrive during
                // startup get the restored text instead of the bought text.
                if (purchaseState == PurchaseState.Buy)
                {
                    Toast.Show(L.unlockCampaignBought, 10);
                }
                else if (purchaseState == PurchaseState.Restore)
                {
                    Toast.Show(L.unlockCampaignRestored, 10);
                }
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDTelekineticSkinNonConsumable, StringComparison.Ordinal))
            {
                GameController.instance.global.TSB = true;

                if (OnTelekineticSkinBought != null) {
                    OnTelekineticSkinBought();
                }

                Global.Save(GameController.instance.global, true);
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                GameController.instance.gaLogEvent("Purchaser", "ProcessPurchase",
                    string.Format("PASS. Product: '{0}'", args.purchasedProduct.definition.id), 1);

                // Same choice of wording as for the campaign unlock.
                if (purchaseState == PurchaseState.Buy)
                {
                    Toast.Show(L.telekineticSkinBought, 10);
                }
                else if (purchaseState == PurchaseState.Restore)
                {
                    Toast.Show(L.telekineticSkinRestored, 10);
                }
            }
            else
            {
                // An unknown ID changes no flag but is still reported to the log, a toast and
                // analytics. It then reaches the same Complete return as the known products.
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                Toast.Show(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                GameController.instance.gaLogEvent("Purchaser", "ProcessPurchase",
                    string.Format("FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id), 1);
            }

            // Return a flag indicating whether this product has completed its transaction.
            // If we return PurchaseProcessingResult.Pending, ProcessPurchase will be called again with the same receipt
            return PurchaseProcessingResult.Complete;
        }


        /// <summary>
        /// The log uses storeSpecificId rather than the general ID. A cancel by the user is kept
        /// out of the toast but is still sent to analytics like every other failure. No flag and no
        /// purchaseState is changed.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
            if (failureReason != PurchaseFailureReason.UserCancelled) {
                Toast.Show(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
            }
            GameController.instance.gaLogEvent("Purchaser", "OnPurchaseFailed",
                string.Format("Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason), 1);
        }
    }
}
