using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace ZBTexasPoker
{
	/// <summary>
	/// Bridges Unity IAP to the game. The store controller is static, so it is initialized once and
	/// shared by every Purchaser instance.
	/// </summary>
	public class Purchaser : MonoBehaviour, IStoreListener
	{
		// 코인구매상품자리
		public static string[] kProductIDConsumable = { "chips1", "chips2", "chips3", "chips4", "chips5", "chips6", "chips7"};
		/// <summary>
		/// The three arrays are parallel. Index i in each must name the same pack, and all three
		/// must be the same length, or AddProduct reads past an array.
		/// </summary>
		public static string[] kAppleStoreProductIDConsumable = { "com.evvotec.texaspoker.chips1", "com.evvotec.texaspoker.chips2", "com.evvotec.texaspoker.chips3", "com.evvotec.texaspoker.chips4", "com.evvotec.texaspoker.chips5", "com.evvotec.texaspoker.chips6", "com.evvotec.texaspoker.chips7"};
		public static string[] kGooglePlayProductIDConsumable = { "com.telnorix.texaspoker.chips1", "com.telnorix.texaspoker.chips2", "com.telnorix.texaspoker.chips3", "com.telnorix.texaspoker.chips4", "com.telnorix.texaspoker.chips5", "com.telnorix.texaspoker.chips6", "com.telnorix.texaspoker.chips7"};

		/// <summary>
		/// Static fields outlive this component, so a reloaded scene does not initialize the store
		/// again.
		/// </summary>
		private static IStoreController m_StoreController;     
		private static IExtensionProvider m_StoreExtensionProvider;

		void Start()
		{
			if (m_StoreController == null)
			{ 
				InitializePurchasing(); 
			}
		}

		/// <summary>
		/// 결제를 초기화한다.
		/// </summary>
		public void InitializePurchasing() 
		{
			if (IsInitialized())
			{
				return;
			}

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			// Add a product to sell / restore by way of its identifier, associating the general identifier
			// with its store-specific identifiers.
			for (int i = 0 ; i < kProductIDConsumable.Length ; i++) {
				// Store specific code environment catering to other store.
				builder.AddProduct(kProductIDConsumable[i], ProductType.Consumable, new IDs() { { kAppleStoreProductIDConsumable[i], AppleAppStore.Name }, { kGooglePlayProductIDConsumable[i], GooglePlay.Name } });
			}


			// Initialization is asynchronous. Until OnInitialized stores the controller, purchase
			// and restore requests only log and return.
			UnityPurchasing.Initialize(this, builder);
		}

        /// <summary>
        /// 언제인가를 초기화하고있으면 되돌아간다.
        /// </summary>
        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// 코인구입
        /// Called by Buy buttons in the UI.
        /// </summary>
        /// <param name="i">상품번호</param>
        public void BuyConsumable(int i )
		{
			// An out-of-range index is ignored without any log.
			if (i < 0 || i >= kProductIDConsumable.Length) 
				return;
			BuyProductID (kProductIDConsumable [i]);
		}
		public void BuyConsumable(string buykey)
		{
			// The key must equal a generic id exactly; an unknown key is ignored without any log.
			for (int i = 0 ; i < kProductIDConsumable.Length ; i++) {
				if( kProductIDConsumable[i].Equals( buykey))
				{
					BuyProductID (kProductIDConsumable [i]);
					return;
				}
			}
		}
		/// <summary>
		/// 상품구매로.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		private void BuyProductID(string productId)
		{
			// 결제가 초기화되여있으면 주문한다.
			if (IsInitialized())
			{
				// 구매할 식품
				Product product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// 타상점주문조작은 여기에서 수행된다.
					m_StoreController.InitiatePurchase(product);
				}
				else
				{
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// 지금 주문을 허용하지 않는다. 
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}


		/// <summary>
		/// iOS 및 OSX 에서 이전에 구매한 상품을 복구한다.
		/// </summary>
		public void RestorePurchases()
		{
			if (!IsInitialized())
			{
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// Restore is only offered on Apple platforms. Consumables are granted through
			// ProcessPurchase, not here.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				Debug.Log("RestorePurchases started ...");

				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				apple.RestoreTransactions((result) => {
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			else
			{
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}


		#region // callback method of IStoreListener

		/// <summary>	
		/// 결제 초기화가 성공한 경우 "IAP.Purchaser.OnInitialized"가 호출된다.
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="extensions"></param>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("OnInitialized: PASS");

			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}


		/// 결제 초기화가 실패한 경우 "IAP.Purchaser.OnInitializeFailed"가 호출된다.
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}


		/// <summary>	
		/// 싸기처리가 가장 나중에 성공 리액션후에 호출된다.
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
		{
			bool validPurchase = false; // Used to determine if content should be enabled

			for (int i = 0 ; i < kProductIDConsumable.Length ; i++) {
				if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable[i], StringComparison.Ordinal)) {
					Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));	
					bool validated = true;

					// 코인 결제처리
					InAppPurchaseResultNew iapresult = new InAppPurchaseResultNew ();

					CrossPlatformValidator validator;
					// Receipts are checked against the embedded store keys and this app's
					// identifier. Only IAPSecurityException is caught, so any other exception
					// leaves ProcessPurchase.
					validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

					try {
						validator.Validate(args.purchasedProduct.receipt);
					} catch (IAPSecurityException) {
						Debug.Log ("Invalid receipt, not unlocking content");
						validated = false; //result
					}

					if( validated) {
						iapresult.success = "1";
						iapresult.item = kProductIDConsumable [i];
						// Google Play receipts carry a nested JSON payload whose json and
						// signature fields are forwarded. Any other store gets the fixed "ios"
						// placeholders.
						PurchaseReceipts purchaseReceiptInfo = JsonUtility.FromJson<PurchaseReceipts>( args.purchasedProduct.receipt);
						if (purchaseReceiptInfo.Store.Equals ("GooglePlay")) {
							GooglePlayPayload payloadInfo = JsonUtility.FromJson<GooglePlayPayload> (purchaseReceiptInfo.Payload);
							iapresult.iapdata = payloadInfo.json;
							iapresult.iapsign = payloadInfo.signature;
						} else { //ios, pass none
							iapresult.iapdata = "ios";
							iapresult.iapsign = "ios";
						}
						ZBTexasPokeGame.getInstance ().onInAppResultNew (iapresult);
						validPurchase = true;
					}
				}
			}
			// 유효한 상품이 처리되지 않은 경우.
			if (!validPurchase) {
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}

			// Complete is returned in every case, so the store treats the transaction as finished
			// and does not deliver it again, whether or not the game was told.
			return PurchaseProcessingResult.Complete;
		}


		/// 구매처리가 실패한 경우 호출된다.
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}

		#endregion
	}	

	/// <summary>
	/// JsonUtility matches JSON keys to field names, so these names must stay exactly as the
	/// receipt spells them.
	/// </summary>
	[Serializable]
	public class PurchaseReceipts {
		public string Store; 
		public string Payload; 
		public string TransactionID;
	}

	[Serializable]
	public class GooglePlayPayload {
		public string json;
		public string signature;
	}
}
