// Stand-in for Unity IAP (billing): products come from the builder; every purchase is declined unless a test pays for it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown }

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedTitle, localizedDescription, localizedPriceString;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
	}

	public class ProductCollection
	{
		public Product[] all;
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var all = builder.products.Select(d => new Product { definition = d, metadata = PurchasingHost.Metadata(d.id) }).ToArray();
			// Calls OnInitialized at once, inside Initialize, and passes null for the extensions.
			// Unity IAP reports initialization later through the listener and passes a real
			// IExtensionProvider.
			listener.OnInitialized(new Store { listener = listener, products = new ProductCollection { all = all } }, null);
		}

		class Store : IStoreController
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(string productId)
			{
				var p = products.WithID(productId);
				// No store is involved. A purchase is paid only when a test has set
				// PayNextPurchaseForTest, and any attempt clears the flag whether or not it is
				// paid. The result of ProcessPurchase is ignored, whereas in Unity IAP returning
				// Pending keeps the purchase open until it is confirmed.
				bool paid = p != null && PurchasingHost.PayNextPurchaseForTest;
				PurchasingHost.PayNextPurchaseForTest = false;
				Debug.Log("billing: purchase " + productId + (paid ? " paid" : " declined"));
				if (paid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
				else listener.OnPurchaseFailed(p, p == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
			}
		}
	}

	/// <summary>Host hooks of the billing stand-in; cleared on EngineHost.WorldReset.</summary>
	public static class PurchasingHost
	{
		static readonly Dictionary<string, ProductMetadata> metadata = new Dictionary<string, ProductMetadata>();

		/// <summary>Only a test sets this: the next InitiatePurchase is paid (ProcessPurchase) instead of declined.</summary>
		public static bool PayNextPurchaseForTest;

		static PurchasingHost() { EngineHost.WorldReset += () => { PayNextPurchaseForTest = false; metadata.Clear(); }; }

		/// <summary>The store's listing for a product id; products without one show title and description = id, price "-".</summary>
		public static void SetProduct(string id, string title, string description, string price)
		{
			metadata[id] = new ProductMetadata { localizedTitle = title, localizedDescription = description, localizedPriceString = price };
		}

		internal static ProductMetadata Metadata(string id)
		{
			ProductMetadata m;
			return metadata.TryGetValue(id, out m) ? m : new ProductMetadata { localizedTitle = id, localizedDescription = id, localizedPriceString = "-" };
		}
	}
}
