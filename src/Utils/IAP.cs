/*
 * Wires the game's in-app purchases into Unity Purchasing and hands each paid receipt to the game
 * server to be credited. Init registers six fixed gold or starter products plus every bundle from
 * StaticDb that has a store id, and Unity then calls OnInitialized or OnInitializeFailed. TryBuy
 * starts a purchase, and the store answers through ProcessPurchase. ProcessPurchase validates the
 * receipt and passes each validated receipt to OnTransactionComplite, which asks the server to
 * grant gold or a bundle. Only a successful server reply confirms the purchase with the store,
 * sets the flag read by IsVipUser and logs the sale to Fabric Answers and Unity Analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fabric.Answers;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using TrueApi;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace Utils
{
    public class IAP : IStoreListener
    {
        /// <summary>
        /// Raised once from OnInitialized with true, or from OnInitializeFailed with false;
        /// subscribers must be attached before Init is called.
        /// </summary>
        public Action<bool> onInitComplite;
        /// <summary>
        /// Product ids used both as the store id on Google Play and on the Apple App Store, and as
        /// the keys that OnTransactionComplite maps to gold amounts.
        /// </summary>
        public readonly string GOLDS_PACK_ULTRA = "cube.ultrabox";
        public readonly string GOLDS_PACK_BIG2X = "cube.big2xbox";
        public readonly string GOLDS_PACK_BIG = "cube.bigbox";
        public readonly string GOLDS_PACK_MEDIUM = "cube.mediumbox";
        public readonly string GOLDS_PACK_SMALL = "cube.smallbox";
        public readonly string STARTER_PACK = "starter_pack";

        /// <summary>
        /// Receives the server operation handler after a grant has succeeded and the purchase has
        /// been confirmed.
        /// </summary>
        public Action<MMO.Common.IOperationHandler> onOperationComplete;

        /// <summary>
        /// Both are null until OnInitialized runs; IsInitialized checks them, and GetPrice and
        /// CompliteAllPurchase dereference m_controller without a check, so those two need
        /// initialization first.
        /// </summary>
        private IStoreController m_controller;
        private IExtensionProvider m_extensions;

        private static IAP s_instance;
        /// <summary>
        /// Lazily created on first access; the object does nothing until Init is called on it.
        /// </summary>
        public static IAP Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new IAP();
                }

                return s_instance;
            }
        }
        
        public bool Inited { get; private set; }
        /// <summary>
        /// Set to true by TryBuy just before the store purchase is started.
        /// </summary>
        public bool InTransaction { get; private set; }

        /// <summary>
        /// StaticDb.Instance.bundles must be loaded before this runs, because bundle products are
        /// only registered here.
        /// </summary>
        public void Init()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.AddProduct(GOLDS_PACK_ULTRA, ProductType.Consumable, 
                new IDs
                {
                    {GOLDS_PACK_ULTRA, UnityEngine.Purchasing.GooglePlay.Name},
                    {GOLDS_PACK_ULTRA, UnityEngine.Purchasing.AppleAppStore.Name}
                });

            builder.AddProduct(GOLDS_PACK_BIG, ProductType.Consumable,
                new IDs
                {
                    {GOLDS_PACK_BIG, UnityEngine.Purchasing.GooglePlay.Name},
                    {GOLDS_PACK_BIG, UnityEngine.Purchasing.AppleAppStore.Name}
                });
            
            builder.AddProduct(GOLDS_PACK_BIG2X, ProductType.Consumable,
                new IDs
                {
                    {GOLDS_PACK_BIG2X, UnityEngine.Purchasing.GooglePlay.Name},
                    {GOLDS_PACK_BIG2X, UnityEngine.Purchasing.AppleAppStore.Name}
                });

            builder.AddProduct(GOLDS_PACK_MEDIUM, ProductType.Consumable,
                new IDs
                {
                    {GOLDS_PACK_MEDIUM, UnityEngine.Purchasing.GooglePlay.Name},
                    {GOLDS_PACK_MEDIUM, UnityEngine.Purchasing.AppleAppStore.Name}
                });
            
            builder.AddProduct(GOLDS_PACK_SMALL, ProductType.Consumable,
                new IDs
                {
                    {GOLDS_PACK_SMALL, UnityEngine.Purchasing.GooglePlay.Name},
                    {GOLDS_PACK_SMALL, UnityEngine.Purchasing.AppleAppStore.Name}
                });
            
            builder.AddProduct(STARTER_PACK, ProductType.Consumable,
                new IDs
                {
                    {STARTER_PACK, UnityEngine.Purchasing.GooglePlay.Name},
                    {STARTER_PACK, UnityEngine.Purchasing.AppleAppStore.Name}
                });

            // Skips bundles with an empty store id, since they cannot be sold through the store;
            // the rest are registered as consumables under the same id for both stores.
            foreach (var bdl in StaticDb.Instance.bundles)
            {
                if (string.IsNullOrEmpty(bdl.Value.store_id.Value))
                {
                    continue;
                }
                
                builder.AddProduct(bdl.Value.store_id.Value, ProductType.Consumable,
                    new IDs
                    {
                        {bdl.Value.store_id.Value, UnityEngine.Purchasing.GooglePlay.Name},
                        {bdl.Value.store_id.Value, UnityEngine.Purchasing.AppleAppStore.Name}
                    });
            }
            
            // Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed
            // on this object.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Does nothing except log when the store is not initialized, or when the id is unknown or
        /// not currently purchasable; the outcome of a started purchase arrives through
        /// ProcessPurchase.
        /// </summary>
        public void TryBuy(string productId)
        {
            if (IsInitialized())
            {
                Product product = m_controller.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    InTransaction = true;
                    m_controller.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log(
                        "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public bool IsInitialized()
        {
            return m_controller != null && m_extensions != null;
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_controller = controller;
            m_extensions = extensions;
            Inited = true;
            
            if (onInitComplite != null)
            {
                onInitComplite(true);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Inited = false;
            if (onInitComplite != null)
            {
                onInitComplite(false);
            }
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
        }

        /// <summary>
        /// Linear search over the store catalogue; returns the store's localized price text, or an
        /// empty string when no product has that id.
        /// </summary>
        public string GetPrice(string productId)
        {
            foreach (var product in m_controller.products.all)
            {
                if (product.definition.id == productId)
                {
                    return product.metadata.localizedPriceString;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Confirms every product that still holds a receipt, which closes any purchase left
        /// pending with the store without going through the server grant.
        /// </summary>
        public void CompliteAllPurchase()
        {
            foreach (var product in m_controller.products.all)
            {
                if (product.hasReceipt)
                {
                    m_controller.ConfirmPendingPurchase(product);
                }
            }
        }

        /// <summary>
        /// Returns Pending in every path except an invalid receipt, so the store keeps the purchase
        /// open until the server callback in OnTransactionComplite confirms it. A Pending purchase
        /// that is never confirmed is offered to ProcessPurchase again by Unity Purchasing, which
        /// lets a grant be retried later.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("ProcessPurchase - " + e.purchasedProduct.definition.id);
            var validPurchase = true;

            // Validates the receipt's signature locally against the store keys bundled with the
            // app and against the application identifier.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                                                       AppleTangle.Data(), Application.identifier);

            try
            {
                var result = validator.Validate(e.purchasedProduct.receipt);
                foreach (var receipt in result)
                {
                    Debug.Log(receipt.productID);
                    Debug.Log(receipt.purchaseDate);
                    Debug.Log(receipt.transactionID);
                    
                    
                    // False means the server is not connected, so the purchase stays Pending and
                    // is retried later instead of being lost.
                    if (!OnTransactionComplite(e, receipt))
                    {
                        return PurchaseProcessingResult.Pending;
                    }
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                validPurchase = false;
                PlayerPrefs.SetInt("inapp", 0);
                PlayerPrefs.Save();
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
                return PurchaseProcessingResult.Pending;
            }

            if (!validPurchase)
            {
                return PurchaseProcessingResult.Complete;            
            }

            Debug.Log("ProcessPurchase - return Pending");
            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// True once a grant has succeeded on this device, which sets the impecxcc preference to 1,
        /// or when the server-side account reports VIP.
        /// </summary>
        public static bool IsVipUser()
        {
            return PlayerPrefs.GetInt("impecxcc", 0) == 1 || 
                    Reseption.RcClient.Instance.Rc.IsVip;
        }

        /// <summary>
        /// The Google Play receipt is a JSON object whose Payload field is a string holding a
        /// second JSON object, and its json and signature fields are returned; a null at either
        /// parse level throws InvalidReceiptDataException.
        /// </summary>
        private void ParseGooglePlayReceipt(string receipt, out string purchaseData, out string dataSignature)
        {
            Dictionary<string, object> dict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(receipt);
            if (null == dict)
            {
                throw new InvalidReceiptDataException();
            }

            string payload = (string)dict["Payload"];
            if (null == payload)
            {
                throw new InvalidReceiptDataException();
            }

            Dictionary<string, object> payloadDict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(payload);
            if (null == payloadDict)
            {
                throw new InvalidReceiptDataException();
            }

            purchaseData = (string)payloadDict["json"];
            dataSignature = (string)payloadDict["signature"];
        }

        /// <summary>
        /// Returns true once a server request has been sent, not once it has succeeded; the store
        /// purchase is only confirmed inside the server callback. If the server reply reports
        /// failure, nothing is confirmed and the purchase stays pending with the store.
        /// </summary>
        public bool OnTransactionComplite(PurchaseEventArgs e, IPurchaseReceipt receipt)
        {
            // Gold amount sent to the server for the fixed packs: for example cube.mediumbox gives
            // 1200 and cube.ultrabox gives 14000. Any other id that is not a bundle sends 0.
            int golds_price = 0;

            if (e.purchasedProduct.definition.id == GOLDS_PACK_SMALL)
            {
                golds_price = 500;
            }

            if (e.purchasedProduct.definition.id == GOLDS_PACK_MEDIUM)
            {
                golds_price = 1200;
            }

            if (e.purchasedProduct.definition.id == GOLDS_PACK_BIG)
            {
                golds_price = 2500;
            }

            if (e.purchasedProduct.definition.id == GOLDS_PACK_BIG2X)
            {
                golds_price = 6500;
            }

            if (e.purchasedProduct.definition.id == GOLDS_PACK_ULTRA)
            {
                golds_price = 14000;
            }
            
            if (e.purchasedProduct.definition.id == STARTER_PACK)
            {
                golds_price = 777;
            }

            var token = string.Empty;
            var tansationId = string.Empty;

            // The purchase token and transaction id from the receipt are what the server is given
            // to identify this store purchase.
            var gpPeceipt = receipt as GooglePlayReceipt;
            token = gpPeceipt.purchaseToken;
            tansationId = gpPeceipt.transactionID;
            
            if (tansationId == null)
            {
                tansationId = "#AAAFC";
            }
            
            // Checked before anything is sent, so an offline client never sends a request that
            // could be lost.
            if (MMO.Client.Unity.Reseption.Rc.Instance.ConnectState != MMO.Client.Unity.Reseption.ERcConnectState.Connected)
            {
                return false;
            }

            // A product whose id matches a bundle's store id is granted as that bundle, and the
            // gold amount is ignored.
            if (StaticDb.Instance.bundles.HasAny(bdl => bdl.Value.store_id.Value == e.purchasedProduct.definition.id))
            {
                var bundle =
                    StaticDb.Instance.bundles.FirstOrDefault(
                        bdl => bdl.Value.store_id.Value == e.purchasedProduct.definition.id);
                
                MMO.Client.Unity.Reseption.Rc.Instance.TryBuyBundle(bundle.Value.id.Value, tansationId, token, (handler, retCode) =>
                    {
                        // The purchase is confirmed only after the server reports success, so a
                        // failed grant leaves it pending for another attempt.
                        var iap = handler as Cl2Rc_TryBuyBundle.Handler;

                        if (iap.Response.m_bSuccess)
                        {
                            m_controller.ConfirmPendingPurchase(e.purchasedProduct);

                            PlayerPrefs.SetInt("impecxcc", 1);
                            PlayerPrefs.Save();

                            if (onOperationComplete != null)
                            {
                                onOperationComplete(handler);
                            }
                            
                            var data = new Dictionary<string, object>();
                            
                            // Reading the account fields may throw, and the analytics event is
                            // then sent with whatever attributes were collected before the
                            // failure.
                            try
                            {
                                data.Add("userName", Reseption.RcClient.Instance.Rc.UserName);
                                data.Add("xp", Reseption.RcClient.Instance.Rc.Xp);
                                data.Add("createTime", Reseption.RcClient.Instance.Rc.AccountCreateSecondsTime);
                            }
                            catch
                            {
                                
                            }

                            Answers.LogPurchase(
                                itemPrice: (decimal?) e.purchasedProduct.metadata.localizedPrice,
                                currency: e.purchasedProduct.metadata.isoCurrencyCode,
                                success: true,
                                itemName: e.purchasedProduct.definition.storeSpecificId,
                                itemType: null,
                                itemId: e.purchasedProduct.definition.storeSpecificId,
                                customAttributes: data
                                );

                            var receiptPayload = string.Empty;
                            var signatureToVerify = string.Empty;
                            // Splits the Google Play receipt so that Unity Analytics can be given
                            // the purchase data and its signature separately.
                            ParseGooglePlayReceipt(e.purchasedProduct.receipt, out receiptPayload, out signatureToVerify);

                            UnityEngine.Analytics.Analytics.Transaction(
                                e.purchasedProduct.definition.storeSpecificId,
                                e.purchasedProduct.metadata.localizedPrice,
                                e.purchasedProduct.metadata.isoCurrencyCode,
                                receiptPayload,
                                signatureToVerify
                            );
                        }
                    });
            }
            else
            {
                // Same flow as the bundle path, but the server is asked to add golds_price gold
                // instead of granting a bundle.
                MMO.Client.Unity.Reseption.Rc.Instance.TryBuyMoney(golds_price, tansationId, token,
                    (handler, retCode) =>
                    {
                        var iap = handler as Cl2Sv_BuyGolds.Handler;

                        if (iap.Response.m_bSuccess)
                        {
                            m_controller.ConfirmPendingPurchase(e.purchasedProduct);

                            PlayerPrefs.SetInt("impecxcc", 1);
                            PlayerPrefs.Save();

                            if (onOperationComplete != null)
                            {
                                onOperationComplete(handler);
                            }
                            
                            var data = new Dictionary<string, object>();
                            
                            try
                            {
                                data.Add("userName", Reseption.RcClient.Instance.Rc.UserName);
                                data.Add("xp", Reseption.RcClient.Instance.Rc.Xp);
                                data.Add("createTime", Reseption.RcClient.Instance.Rc.AccountCreateSecondsTime);
                            }
                            catch
                            {
                                
                            }
                            
                            Answers.LogPurchase(
                                itemPrice: (decimal?) e.purchasedProduct.metadata.localizedPrice,
                                currency: e.purchasedProduct.metadata.isoCurrencyCode,
                                success: true,
                                itemName: e.purchasedProduct.definition.storeSpecificId,
                                itemType: null,
                                itemId: e.purchasedProduct.definition.storeSpecificId,
                                customAttributes: data
                                );
                            
                            var receiptPayload = string.Empty;
                            var signatureToVerify = string.Empty;
                            ParseGooglePlayReceipt(e.purchasedProduct.receipt, out receiptPayload, out signatureToVerify);

                            UnityEngine.Analytics.Analytics.Transaction(
                                e.purchasedProduct.definition.storeSpecificId,
                                e.purchasedProduct.metadata.localizedPrice,
                                e.purchasedProduct.metadata.isoCurrencyCode,
                                receiptPayload,
                                signatureToVerify
                            );
                        }
                    });
            }

            return true;
        }
    }
}
