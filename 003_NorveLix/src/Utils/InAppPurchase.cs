/*
 * Runs in-app purchases of lectures through the CrossInAppBilling plugin and reports each step to
 * the app's server and to message subscribers. One shared instance is built on first access and
 * starts loading store product details in the background. That load reads platform-specific
 * identifiers from a bundled JSON resource, queries the store, and fills Products. PurchaseProduct
 * opens a billing connection, records the attempt on the server, buys, consumes the purchase on
 * Android, then marks the server record complete or cancelled. Progress goes out as PurchaseStatus
 * messages under the "Product purchase status" key, and the billing connection is closed after
 * each operation.
 */
using ApiSDK;
using ApiSDK.Utils;
using NorveLix.Models;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.Utils
{
    public sealed class InAppPurchase
    {
        /// <summary>
        /// Server record of the current attempt, set by PurchaseStatusStart; its ID and
        /// TransactionId are sent back when the attempt completes or is cancelled. It lives on the
        /// instance, so every call to PurchaseProduct shares it.
        /// </summary>
        private IndividualLecturePurchaseHistory PuchaseHistory { get; set; }
        private static readonly object Lock_Obj = new object();
        private static InAppPurchase instance = null;
        /// <summary>
        /// Resolved from the app's service provider when the class is first used, so the provider
        /// must be set up before then.
        /// </summary>
        private static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();
        /// <summary>
        /// Filled by the background load started in the constructor; InAppBillingMapping is keyed
        /// by the ProductId the store returns.
        /// </summary>
        public IAPProductIdentfiers Products = new IAPProductIdentfiers();
        public InAppPurchase()
        {
            // The load is started without being awaited, so the constructor returns at once and
            // Products may still be empty when first read.
            _ = Task.Run(async () =>
              {
                  // The billing calls run on the UI thread through Device.InvokeOnMainThreadAsync.
                  await Device.InvokeOnMainThreadAsync(async () =>
                  {
                      try
                      {
                          var billing = CrossInAppBilling.Current;
                          try
                          {
                              switch (Device.RuntimePlatform)
                              {
                                  case Device.iOS:
                                      // iOS reads IosIdentifiers, and every other platform reads
                                      // AndroidIdentifiers. A missing file or section gives an
                                      // empty map, so the count check below skips the store query.
                                      Products.InAppProductIdentifier = LoadIAPIdentifiersJson()?.IosIdentifiers == null ?
                                          new Dictionary<string, string>() :
                                          LoadIAPIdentifiersJson().IosIdentifiers;
                                      break;
                                  default:
                                      Products.InAppProductIdentifier = LoadIAPIdentifiersJson()?.AndroidIdentifiers == null
                                          ? new Dictionary<string, string>()
                                          : LoadIAPIdentifiersJson().AndroidIdentifiers;
                                      break;
                              }
                              var connected = await billing.ConnectAsync();

                              if (!connected)
                              {
                                  //Connection Failed
                                  return;
                              }
                              else
                              {
                                  // With no identifiers the store is not queried and
                                  // InAppBillingMapping stays empty.
                                  if (Products.InAppProductIdentifier.Count() > 0)
                                  {
                                      // The map's values, not its keys, are the product ids sent
                                      // to the store.
                                      var items = Products.InAppProductIdentifier.Values.Select(i => i.ToString()).ToArray();
                                      var iapItems = await billing.GetProductInfoAsync(ItemType.InAppPurchase, items);
                                      foreach (var item in iapItems)
                                      {
                                          Products.InAppBillingMapping.Add(item.ProductId, item);
                                      }
                                  }
                              }
                          }
                          catch (InAppBillingPurchaseException ex)
                          {
                              UtilityExtension.AnalyticsLogError(ex, ex.Message);
                          }
                          catch (Exception ex)
                          {
                              UtilityExtension.AnalyticsLogError(ex, ex.Message);
                          }
                          finally
                          {
                              // Disconnect, it is okay if we never connected
                              await billing.DisconnectAsync();
                          }
                      }
                      catch (Exception ex)
                      {
                          // Catches failures outside the inner block, such as getting
                          // CrossInAppBilling.Current, so the background task ends quietly after
                          // logging.
                          UtilityExtension.AnalyticsLogError(ex, ex.Message);
                      }
                  }).ConfigureAwait(false);
              }).ConfigureAwait(false);
        }

        public static InAppPurchase Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists.
                // The inner test stops two threads that both saw null from each creating an
                // instance.
                if (instance == null)
                {
                    lock (Lock_Obj)
                    {
                        if (instance == null)
                        {
                            instance = new InAppPurchase();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Buys productId for lectureId and returns no value. Subscribers learn the outcome from
        /// messages: Failed when the connection fails, started once the server record exists, then
        /// Completed or Failed.
        /// </summary>
        public async Task PurchaseProduct(string productId, int lectureId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();

                if (!connected)
                {
                    MessagingCenter.Send<object, PurchaseStatus>(this, "Product purchase status", new PurchaseStatus { status = PurchaseStatusType.Failed, Error = new PurchaseError { message = "Lecture purchase failed" }, LectureId = lectureId });
                    return;
                }

                // The server record is created before the store dialog opens, so it can be
                // completed or cancelled afterwards.
                PuchaseHistory = await _mobileApi.PurchaseStatusStart(lectureId);
                MessagingCenter.Send<object, PurchaseStatus>(this, "Product purchase status", new PurchaseStatus { status = PurchaseStatusType.started, Error = null, LectureId = lectureId });
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase);
                // A null result counts as a failed or abandoned purchase: the server record is
                // cancelled if one was created, and Failed is sent.
                if (purchase == null)
                {
                    if (PuchaseHistory != null)
                    {
                        var cancelpurchaseresults = await _mobileApi.PurchaseStatusCancel(PuchaseHistory.ID);
                    }
                    MessagingCenter.Send<object, PurchaseStatus>(this, "Product purchase status", new PurchaseStatus { status = PurchaseStatusType.Failed, Error = new PurchaseError { message = "Lecture purchase failed" }, LectureId = lectureId });
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    //consumed purchase
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // On Android the purchase is consumed first. The server record is
                        // completed only when consuming succeeds; otherwise it is cancelled and
                        // Failed is sent.
                        var consumed = await billing.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                        if (consumed)
                        {
                            await _mobileApi.PurchaseStatusComplete(new PurchaseStatusCompleteRequest { id = PuchaseHistory.ID, transactionId = PuchaseHistory.TransactionId });
                            MessagingCenter.Send<object, PurchaseStatus>(this, "Product purchase status", new PurchaseStatus { status = PurchaseStatusType.Completed, Error = null, LectureId = lectureId });
                        }
                        else
                        {
                            if (PuchaseHistory != null)
                            {
                                var cancelpurchaseresults = await _mobileApi.PurchaseStatusCancel(PuchaseHistory.ID);
                            }
                            MessagingCenter.Send<object, PurchaseStatus>(this, "Product purchase status", new PurchaseStatus { status = PurchaseStatusType.Failed, Error = new PurchaseError { message = "Lecture purchase failed" }, LectureId = lectureId });
                        }
                    }
                    else
                    {
                        // Other platforms complete the server record as soon as the store reports
                        // Purchased.
                        await _mobileApi.PurchaseStatusComplete(new PurchaseStatusCompleteRequest { id = PuchaseHistory.ID, transactionId = PuchaseHistory.TransactionId });
                        MessagingCenter.Send<object, PurchaseStatus>(this, "Product purchase status", new PurchaseStatus { status = PurchaseStatusType.Completed, Error = null, LectureId = lectureId });
                    }
                    // Tracked for every Purchased result, including one whose consume step
                    // returned false.
                    Analytics.TrackEvent("InApp_Purchased", new Dictionary<string, string> { { "UserId", UserAttributes.Instance.CustId }, { "LectureId", lectureId.ToString() }, { "ProductId", purchase.ProductId } });
                }
            }
            catch (Exception ex1)
            {
                var ex = ex1.Message;
                // Any exception in the flow cancels the server record if one exists and sends
                // Failed. An error during this cleanup is only logged.
                try
                {
                    if (PuchaseHistory != null)
                    {
                        var cancelpurchaseresults = await _mobileApi.PurchaseStatusCancel(PuchaseHistory.ID);
                    }
                    MessagingCenter.Send<object, PurchaseStatus>(this, "Product purchase status", new PurchaseStatus { status = PurchaseStatusType.Failed, Error = new PurchaseError { message = "Lecture purchase failed" }, LectureId = lectureId });
                }
                catch (Exception ex2)
                {
                    UtilityExtension.AnalyticsLogError(ex2, ex2.Message);
                }
            }
            finally
            {
                // Disconnect, it is okay if we never connected
                await billing.DisconnectAsync();
            }
        }
        /// <summary>
        /// Extracts the bundled resource into the cache directory, then parses it. Returns null
        /// when the file is missing, is empty or whitespace, or fails to parse. The constructor
        /// calls this up to twice per load, and each call extracts and reads the file again.
        /// </summary>
        public InAppIdentifiers LoadIAPIdentifiersJson()
        {
            string filePath = @"NorveLix.InAppPurchaseIdentifiersQA.json";
            var cachedir = FileSystem.CacheDirectory;
            Utility.ExtractSaveResource(filePath, cachedir);
            var path1 = Path.Combine(cachedir, filePath);
            if (File.Exists(path1))
            {
                using (StreamReader reader = new StreamReader(path1))
                {
                    try
                    {
                        string iapidentifierdata = reader.ReadToEnd();
                        return iapidentifierdata != null && iapidentifierdata.Trim().Count() > 0 ? JsonConvert.DeserializeObject<InAppIdentifiers>(iapidentifierdata) : null;
                    }
                    catch (Exception ex)
                    {
                        UtilityExtension.AnalyticsLogError(ex, ex.Message);
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

    }
}
