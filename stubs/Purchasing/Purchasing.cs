// Stand-in for Unity IAP (namespace UnityEngine.Purchasing): a billing service that is not
// rebuilt. Initialization succeeds with the products the game configures; every purchase
// answers unpaid (OnPurchaseFailed), except the one a test's own call
// BillingStandIn.MakeNextPurchasePaid() makes paid (ProcessPurchase). Callbacks run at once.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown,
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	/// <summary>A product's store-specific ids, by store name.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (var store in stores) {
				byStore[store] = id;
			}
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return byStore.GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// Always purchasable here; Unity IAP takes this from the store's product data.
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> all;

		internal ProductCollection(List<Product> all)
		{
			this.all = all;
		}

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			// The modules are ignored; in Unity IAP the module decides which store the builder
			// configures.
			return new ConfigurationBuilder();
		}

		/// <summary>The store-specific id kept is this platform's (Google Play here), else the generic id.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// Takes the Google Play id on every platform, where Unity IAP keeps the id for the
			// store in use; with no Google Play entry the generic id remains.
			string storeSpecificId = id;
			foreach (var pair in storeIDs) {
				if (pair.Key == GooglePlay.Name) {
					storeSpecificId = pair.Value;
				}
			}
			definitions.Add(new ProductDefinition(id, storeSpecificId, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = builder.definitions.ConvertAll(d => new Product(d));
			var store = new BillingStandIn.Store(listener, new ProductCollection(products));
			// OnInitialized runs before Initialize returns; Unity IAP reports initialization
			// later, once the store answers.
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>Test side of the billing stand-in (not part of Unity IAP).</summary>
	public static class BillingStandIn
	{
		private static bool nextPaid;

		static BillingStandIn()
		{
			Engine.Resetting += () => nextPaid = false;
		}

		/// <summary>Only a test calls this: the next purchase is paid and reaches ProcessPurchase.</summary>
		public static void MakeNextPurchasePaid()
		{
			nextPaid = true;
		}

		internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener listener;

			public ProductCollection products { get; private set; }

			internal Store(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			/// <summary>Unpaid unless a test made this one paid; a paid one carries a receipt no validator accepts.</summary>
			public void InitiatePurchase(Product product)
			{
				if (!nextPaid) {
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				nextPaid = false;
				string transaction = Guid.NewGuid().ToString("N");
				product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"\"}";
				// The returned result is dropped: Pending leaves nothing open here, while Unity
				// IAP holds such a purchase until ConfirmPendingPurchase.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T ? (T)(object)this : default(T);
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				callback(true);
			}
		}
	}
}
