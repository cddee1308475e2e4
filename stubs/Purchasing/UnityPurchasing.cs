// Stand-in for Unity IAP (UnityEngine.Purchasing): the real store is not available here; it answers unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum FakeStoreUIMode { StandardUser }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PurchasingUnavailable }
	public enum InitializationFailureReason { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition { public string id; public string storeSpecificId; }
	public class ProductMetadata { public string isoCurrencyCode; public decimal localizedPrice; }
	public class Product { public bool availableToPurchase; public ProductDefinition definition; public ProductMetadata metadata; }
	public class PurchaseEventArgs { public Product purchasedProduct; }

	public class ProductCollection
	{
		internal List<Product> m_list = new List<Product>();
		public Product WithID(string id) { return m_list.Find(p => p.definition.id == id); }
	}

	public class StoreID { public string store; public string id; }

	// price and currency are the stand-in's own data: it gives them to the products' metadata.
	public class ProductCatalogItem
	{
		public string id;
		public ProductType type;
		public decimal price;
		public string currency;
		public List<StoreID> allStoreIDs = new List<StoreID>();
	}

	public class ProductCatalog
	{
		public List<ProductCatalogItem> allProducts = new List<ProductCatalogItem>();

		public static ProductCatalog LoadDefaultCatalog()
		{
			string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json"));
			JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
			options.Converters.Add(new JsonStringEnumConverter());
			return JsonSerializer.Deserialize<ProductCatalog>(text, options);
		}
	}

	public class IDs
	{
		public void Add(string id, params string[] stores) { }
	}

	public class StandardPurchasingModule
	{
		public FakeStoreUIMode useFakeStoreUIMode;
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	// The stand-in is none of the stores that IDs name, so a product keeps its own id as storeSpecificId.
	public class ConfigurationBuilder
	{
		internal List<string> m_ids = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public void AddProduct(string id, ProductType type) { m_ids.Add(id); }
		public void AddProduct(string id, ProductType type, IDs storeIDs) { m_ids.Add(id); }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<ProductCatalogItem> catalog = ProductCatalog.LoadDefaultCatalog().allProducts;
			StoreStandIn store = new StoreStandIn();
			store.m_listener = listener;
			foreach (string id in builder.m_ids)
			{
				ProductCatalogItem item = catalog.Find(i => i.id == id);
				Product p = new Product();
				p.availableToPurchase = true;
				p.definition = new ProductDefinition { id = id, storeSpecificId = id };
				p.metadata = new ProductMetadata { isoCurrencyCode = item.currency, localizedPrice = item.price };
				store.products.m_list.Add(p);
			}
			// as the real store, the answer comes later, not inside Initialize
			EngineLoop.later(() => listener.OnInitialized(store, store));
		}
	}

	public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
	{
		public static bool answerPaid = false;
		internal IStoreListener m_listener;

		public ProductCollection products { get; } = new ProductCollection();

		/// <summary>
		/// The listener is answered at once, inside this call: ProcessPurchase when answerPaid is
		/// set, otherwise OnPurchaseFailed with PurchasingUnavailable. The real store answers
		/// later, after the store acts.
		/// </summary>
		public void InitiatePurchase(Product product)
		{
			if (answerPaid)
			{
				m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}
			else
			{
				m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
			}
		}

		public T GetExtension<T>() { return (T)(object)this; }

		/// <summary>
		/// The callback always gets false at once, and no earlier purchase is replayed through
		/// ProcessPurchase, unlike the App Store restore.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback) { callback(false); }
	}
}
