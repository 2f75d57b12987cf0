// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the configured products and answers
// every purchase as declined; only a test's own StoreStandIn.ApproveNextPurchase() lets the next one through.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class StoreStandIn
	{
		internal static bool approveNext;

		// For tests only: the next InitiatePurchase goes through (ProcessPurchase) instead of being declined.
		public static void ApproveNextPurchase()
		{
			approveNext = true;
		}

		public static void Reset()
		{
			approveNext = false;
		}
	}

	public enum ProductType
	{
		Consumable, NonConsumable
	}

	public enum PurchaseProcessingResult
	{
		Complete, Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable, NoProductsAvailable
	}

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class WinRT { public const string Name = "WinRT"; }

	// Store-specific identifiers of one product: { storeSpecificId, storeName }.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				byStore[store] = id;
		}

		internal string ForStore(string store, string defaultId)
		{
			string id;
			return store != null && byStore.TryGetValue(store, out id) ? id : defaultId;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class StandardPurchasingModule
	{
		internal string storeName;

		public static StandardPurchasingModule Instance()
		{
			StandardPurchasingModule module = new StandardPurchasingModule();
			if (Application.platform == RuntimePlatform.Android)
				module.storeName = GooglePlay.Name;
			else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
				module.storeName = AppleAppStore.Name;
			return module;
		}
	}

	public class ConfigurationBuilder
	{
		internal StandardPurchasingModule module;
		internal List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			ConfigurationBuilder builder = new ConfigurationBuilder();
			builder.module = module;
			return builder;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new ProductDefinition(id, storeIDs != null ? storeIDs.ForStore(module.storeName, id) : id, type));
			return this;
		}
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
		public bool availableToPurchase { get; internal set; }
		public bool hasReceipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// Always true in this stub, while Unity IAP sets it from the product metadata the
			// store returns.
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		internal List<Product> all = new List<Product>();

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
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

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// OnInitializeFailed or OnInitialized is called before Initialize returns, whereas
			// Unity IAP reports either result later, asynchronously, once the store has answered.
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			StandInStore store = new StandInStore(listener);
			foreach (ProductDefinition definition in builder.products)
				store.products.all.Add(new Product(definition));
			listener.OnInitialized(store, store);
		}
	}

	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private IStoreListener listener;
		private ProductCollection productCollection = new ProductCollection();

		public StandInStore(IStoreListener listener)
		{
			this.listener = listener;
		}

		public ProductCollection products { get { return productCollection; } }

		public void InitiatePurchase(Product product)
		{
			if (product == null || !productCollection.all.Contains(product) || !product.availableToPurchase)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!StoreStandIn.approveNext)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			StoreStandIn.approveNext = false;
			product.hasReceipt = true;
			// The returned Complete or Pending is ignored here, so nothing stays pending, whereas
			// Unity IAP keeps a Pending purchase open and delivers it again until it is confirmed.
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T ? (T)(object)this : default(T);
		}

		// Replays ProcessPurchase for every product bought from this store, then reports success.
		public void RestoreTransactions(Action<bool> callback)
		{
			// Consumables get hasReceipt too and so are replayed here, unlike the App Store, which
			// restores only non-consumable and subscription purchases.
			foreach (Product product in productCollection.all)
				if (product.hasReceipt)
					listener.ProcessPurchase(new PurchaseEventArgs(product));
			callback(true);
		}
	}
}
