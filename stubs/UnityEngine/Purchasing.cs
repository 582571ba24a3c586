// Stand-in for Unity IAP (UnityEngine.Purchasing): no store is reached; every purchase fails unless a test sets StandardPurchasingModule.TestPaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public interface IPurchasingModule
	{
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		/// <summary>
		/// Test switch (not Unity's): while false every purchase ends in OnPurchaseFailed. Only a test's own
		/// code sets it to true; then a purchase reaches ProcessPurchase with TestReceipt as its receipt.
		/// </summary>
		public static bool TestPaid;

		/// <summary>Test value (not Unity's): the receipt a paid test purchase carries.</summary>
		public static string TestReceipt;

		private static StandardPurchasingModule s_Instance;

		// Player.Reset gives each test a fresh world: the store answers unpaid again.
		static StandardPurchasingModule()
		{
			Player.Resetting += () =>
			{
				TestPaid = false;
				TestReceipt = null;
			};
		}

		public static StandardPurchasingModule Instance()
		{
			if (s_Instance == null)
			{
				s_Instance = new StandardPurchasingModule();
			}
			return s_Instance;
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	// No store answers, so the metadata stays empty.
	public class ProductMetadata
	{
		public string localizedPriceString { get { return string.Empty; } }
		public string localizedTitle { get { return string.Empty; } }
		public string localizedDescription { get { return string.Empty; } }
		public string isoCurrencyCode { get { return string.Empty; } }
		public decimal localizedPrice { get { return 0m; } }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true here; in Unity it is true only for products the store reported as
		/// purchasable.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		private readonly List<Product> m_Products;

		internal ProductCollection(List<Product> products)
		{
			m_Products = products;
		}

		public Product[] all { get { return m_Products.ToArray(); } }

		public Product WithID(string id)
		{
			return m_Products.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			// Both module arguments are ignored and no store is chosen, while Unity uses the
			// modules to pick the store that the configuration is sent to.
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> products = builder.products.ConvertAll(d => new Product(d));
			StoreController controller = new StoreController(listener, new ProductCollection(products));
			// OnInitialized is called at once, inside Initialize, and OnInitializeFailed never is;
			// Unity answers later, once the store has replied, and can fail.
			listener.OnInitialized(controller, controller);
		}

		private class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener m_Listener;

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				m_Listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product, string payload)
			{
				if (!StandardPurchasingModule.TestPaid)
				{
					Debug.Log("Unity IAP stand-in: no store, purchase of " + product.definition.id + " fails");
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
					return;
				}
				product.transactionID = Guid.NewGuid().ToString("N");
				product.receipt = StandardPurchasingModule.TestReceipt;
				// The listener is called before InitiatePurchase returns, and the result of
				// ProcessPurchase is not used; Unity reports the purchase later, from the store's
				// answer.
				m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T ? (T)(object)this : default(T);
			}

			// No store holds past purchases.
			public void RestoreTransactions(Action<bool> callback)
			{
				callback(false);
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}
	}

	// Unity generates these from the store keys; the stand-in holds no key.
	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
