/*
 * Fills one lecture card whenever its binding context changes: title, speciality and date labels,
 * a five-star rating, the buy, add, play, pending and download buttons, and the selection
 * checkbox. The lecture comes from LectureObj. The stars and several button defaults are reset
 * before being set, so values from a previously bound lecture do not stay. Two steps are awaited:
 * user attribute setup, only when not yet loaded, and a local database lookup of the lecture's
 * download record. The image address refresh is queued to the main thread, and any exception is
 * logged rather than escaping.
 */
using NorveLix.Utils;
using Plugin.InAppBilling;
using System;
using System.ComponentModel;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Services;
using Xamarin.Essentials;
using NorveLix.Controls;
using ApiSDK.MyLibrary;

namespace NorveLix.Views.Cells
{    
    public partial class CardView : MyViewCell, INotifyPropertyChanged
    {
        #region BindingContext
        /// <summary>
        /// Runs as async void, so the framework does not wait for it; the labels set before the
        /// first await are written before the method can yield, and the remaining steps complete
        /// after each await returns.
        /// </summary>
        protected async override void OnBindingContextChanged()
        {

            // The whole body sits in one try, so a failure in any step, including the awaited
            // initialization and the database lookup, reaches the catch below; an async void
            // method has no caller that could receive an escaping exception.
            try
            {
                // The base handler runs first, before BindingContext or LectureObj is read.
                base.OnBindingContextChanged();
                // With no binding context nothing is touched, not even DownloadAudioStatus.
                if (BindingContext != null)
                {
                    // LectureObj supplies the lecture model; when it is null the label, star and
                    // button setup is skipped and only DownloadAudioStatus runs.
                    var model = LectureObj;
                    if (model != null)
                    {
                        NameLbl.Text = model.LectureNameWithOutHTML;
                        SpecialityLbl.Text = model.SpecialityNameWithOutHTML;
                        // A missing publication date sets the label to null, which clears any date
                        // left from an earlier lecture; otherwise the format gives an abbreviated
                        // month name, a two-digit day and a four-digit year, with the month name
                        // taken from the current culture.
                        PublicationDateLbl.Text = model.Pubdate.HasValue ? model.Pubdate.Value.ToString("MMM dd, yyyy") : null;
                        // The user attributes are initialized only while IsCRNAUser is still null,
                        // so once it holds a value later bindings skip this await.
                        if (UserAttributes.Instance.IsCRNAUser == null)
                        {
                            await UserAttributes.Instance.Initialize();
                        }
                        // BeginInvokeOnMainThread queues the work and returns at once, so
                        // UpdateProgress and the later steps do not wait for the address rewrite.
                        Device.BeginInvokeOnMainThread(() => //To get WideImageUrl first, based on it UTKey will be updated
                        {
                            // Only addresses with a "?UTKey" part are rewritten; a null address or
                            // one without it is left alone. "?UTKeyRenew" also contains "?UTKey",
                            // so such an address passes this check and then takes the renewal
                            // branch.
                            if (model.WideImageUrl != null && model.WideImageUrl.Contains("?UTKey"))
                            {
                                // Example: "image.png?UTKeyRenew=old" is cut just before
                                // "UTKeyRenew=" to "image.png?", then rebuilt as
                                // "image.png?UTKeyRenew=" followed by a fresh value from
                                // GetUTKeyParamValue.
                                if(model.WideImageUrl.Contains("UTKeyRenew"))
                                {
                                    var tempString = model.WideImageUrl.Substring(0, model.WideImageUrl.IndexOf("UTKeyRenew="));
                                    // The rewrite happens only when CryptoToken and CryptoKey have
                                    // exactly the lengths tested here; otherwise the model keeps
                                    // the old address with its old parameter value.
                                    if (BaseLinkPaths.CryptoToken.Length == 24 && BaseLinkPaths.CryptoKey.Length == 44)
                                        model.WideImageUrl = $"{tempString}UTKeyRenew={BaseLinkPaths.GetUTKeyParamValue()}";
                                }
                                else
                                {
                                    // Example: "image.png?UTKey=old" keeps "image.png" and becomes
                                    // "image.png?UTKey=" plus a fresh value; everything from
                                    // "?UTKey" onward is replaced, so any other query parts after
                                    // it are dropped too.
                                    var tempString = model.WideImageUrl.Substring(0, model.WideImageUrl.IndexOf("?UTKey"));
                                    if (BaseLinkPaths.CryptoToken.Length == 24 && BaseLinkPaths.CryptoKey.Length == 44)
                                        model.WideImageUrl = $"{tempString}?UTKey={BaseLinkPaths.GetUTKeyParamValue()}";
                                }
                            }
                        });
                        // UpdateProgress gets the model directly, while UpdateCreditScore takes no
                        // argument; both run before the stars and buttons are set.
                        UpdateProgress(model);
                        UpdateCreditScore();

                        //Rating
                        //Render Rating
                        RateImage1.SetOnAppTheme(Image.SourceProperty,
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                );
                        // Together with RateImage1 above, each star is first reset to the empty
                        // image for both themes, because the switch below only overwrites the
                        // stars it fills. Without this reset a card could keep filled stars from
                        // the lecture it showed before. SetOnAppTheme keeps the light or dark
                        // image in step with later theme changes.
                        RateImage2.SetOnAppTheme(Image.SourceProperty,
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                );
                        RateImage3.SetOnAppTheme(Image.SourceProperty,
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                );
                        RateImage4.SetOnAppTheme(Image.SourceProperty,
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                );
                        RateImage5.SetOnAppTheme(Image.SourceProperty,
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                 ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarEmptyDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                );

                        // Rounds to one decimal place before splitting, e.g. a rating of 3.76
                        // becomes 3.8, giving a whole part of 3 and a fraction of about 0.8.
                        // A lecture with no rating shows five empty stars.
                        var rateRounded = Math.Round((model.Rating ?? 0) * 10) / 10;
                        var fraction = rateRounded - Math.Truncate(rateRounded);
                        // Truncate keeps only the whole part for the switch, while fraction keeps
                        // the tenths. For 2.46 the rounded value is 2.5, so the switch sees 2 and
                        // fraction is exactly 0.5.
                        rateRounded = Math.Truncate(rateRounded);

                        // Only whole parts 0 through 5 match a case. A whole part of 5 fills every
                        // star whatever the fraction, and a rating outside that range matches no
                        // case and keeps all five stars empty from the reset.
                        switch (rateRounded)
                        {
                            case 5:
                                //Render All 5 Full Stars
                                RateImage1.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                         );
                                RateImage2.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                RateImage3.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                RateImage4.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                RateImage5.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                break;
                            case 4:
                                //Render 4 Full Stars and 1 remaining based on figure after decimal
                                RateImage1.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                RateImage2.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                RateImage3.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                RateImage4.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                // Only a fraction above 0.5 adds the half star. A rating of 4.6
                                // shows four full stars and a half fifth. A rating of 4.5, whose
                                // fraction is exactly 0.5, or 4.3 leaves the fifth star empty.
                                if (fraction > 0.5)
                                {
                                    RateImage5.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledLightX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                }
                                break;
                            case 3:
                                //Render 3 Full Stars and 2 remaining based on figure after decimal
                                RateImage1.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                RateImage2.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                RateImage3.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                // Same rule one position lower: 3.8 shows three full stars and a
                                // half fourth, and the fifth stays empty.
                                if (fraction > 0.5)
                                {
                                    RateImage4.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledLightX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                }
                                break;
                            case 2:
                                //Render 2 Full Stars and 3 remaining based on figure after decimal
                                RateImage1.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                RateImage2.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                // Example: 2.7 gives two full stars, a half third, and the last
                                // two stay empty.
                                if (fraction > 0.5)
                                {
                                    RateImage3.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledLightX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                }
                                break;
                            case 1:
                                //Render 1 Full Stars and 4 remaining based on figure after decimal
                                RateImage1.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                // Example: 1.6 gives one full star and a half second; 1.5 shows
                                // just the one full star.
                                if (fraction > 0.5)
                                {
                                    RateImage2.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledLightX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                }
                                break;
                            // A rounded rating of 0.5 or below keeps all five stars empty; only
                            // 0.6 to 0.9 shows a half first star.
                            case 0:
                                //Check if Rated 0.5 then Show Half Filled Star in first position, otherways leave it blank
                                if (fraction > 0.5)
                                {
                                    // Show Half Filled Star in first position
                                    RateImage1.SetOnAppTheme(Image.SourceProperty,
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledLightX.png", typeof(CardView).GetTypeInfo().Assembly),
                                                         ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.CardStarHalfFilledDarkX.png", typeof(CardView).GetTypeInfo().Assembly)
                                                        );
                                }
                                break;
                        }

                        // AccessStatus and PurchaseState drive every button choice below;
                        // purchaseState is an integer compared with InAppPurchaseState values cast
                        // to int.
                        var Access = model.AccessStatus;
                        var purchaseState = model.PurchaseState;

                        // These defaults come before the branches: the more-information button is
                        // hidden and disabled, and the buy caption reads "N/A", which stays when
                        // no price or free label is set below.
                        MoreInformationImageButton.IsEnabled = false;
                        MoreInformationImageButton.IsVisible = false;
                        BuyImageButtonText.Text = "N/A";

                        // In catalog mode the overflow button is hidden and the more-information
                        // button shown. Catalog mode has no final fallback branch, so a
                        // combination that matches none of its conditions leaves button visibility
                        // as it already was.
                        if (IsCatalog)
                        {
                            OverflowImageButton.IsEnabled = false;
                            OverflowImageButton.IsVisible = false;

                            MoreInformationImageButton.IsEnabled = true;
                            MoreInformationImageButton.IsVisible = true;

                            // Order matters. Access 0 or a Purchased state leads to play and
                            // download here only when IsNew is 0. The same access with any other
                            // IsNew value falls to the next branch and shows the add button and
                            // sample instead; for example, Access 0 with IsNew 1 shows add plus
                            // sample.
                            if (model.IsNew == 0 && (Access == 0 || purchaseState == (int)InAppPurchaseState.Purchased))
                            {
                                BuyImageButton.IsVisible = false;
                                ADDImageButton.IsVisible = false;
                                //Play/Pause Button
                                PlayImageButton.IsVisible = true;
                                PendingImageButton.IsVisible = false;
                                //Download Button
                                DownloadImgBtnGrid.IsVisible = true;
                                SampleImgBtn.IsVisible = false;
                            }
                            else if (Access == 0 || purchaseState == (int)InAppPurchaseState.Purchased)
                            {
                                BuyImageButton.IsVisible = false;
                                ADDImageButton.IsVisible = true;
                                //Play/Pause Button
                                PlayImageButton.IsVisible = false;
                                PendingImageButton.IsVisible = false;
                                //Download Button
                                DownloadImgBtnGrid.IsVisible = false;
                                SampleImgBtn.IsVisible = true;
                            }
                            else if (purchaseState == (int)InAppPurchaseState.Purchasing)
                            {
                                // This branch is reached only when the access checks above failed,
                                // so Access 0 still wins while a purchase is in progress.
                                // Otherwise only the pending indicator and the sample button are
                                // shown.
                                BuyImageButton.IsVisible = false;
                                ADDImageButton.IsVisible = false;
                                //Play/Pause Button
                                PlayImageButton.IsVisible = false;
                                PendingImageButton.IsVisible = true;
                                
                                //Download Button
                                DownloadImgBtnGrid.IsVisible = false;
                                SampleImgBtn.IsVisible = true;
                            }
                            else if (Access == 1 || purchaseState == (int)InAppPurchaseState.Failed)
                            {
                                // Access 1 or a failed purchase shows the buy button, enabled at
                                // first; the checks below may disable it or replace its "N/A"
                                // caption.
                                BuyImageButton.IsVisible = true;
                                ADDImageButton.IsVisible = false;
                                PlayImageButton.IsVisible = false;
                                PendingImageButton.IsVisible = false;
                                DownloadImgBtnGrid.IsVisible = false;
                                SampleImgBtn.IsVisible = true;
                                BuyImageButton.IsEnabled = true;
                                // With no purchase controller, or an empty billing map, no price
                                // can be shown. Free lectures get the "FREE" caption with the
                                // button enabled; others keep "N/A" with the button disabled.
                                if (App.AppPurchaseCtrl == null || App.AppPurchaseCtrl.Products.InAppBillingMapping.Count == 0)
                                {
                                    if (model.IsFreeContent)
                                    {
                                        BuyImageButtonText.Text = "FREE";
                                    }
                                    else
                                    {
                                        BuyImageButton.IsEnabled = false;
                                    }
                                }
                                else if (model.ProductId != null && App.AppPurchaseCtrl.Products.InAppBillingMapping.Count > 0 &&
                                        App.AppPurchaseCtrl.Products.InAppProductIdentifier.Count > 0 &&
                                        App.AppPurchaseCtrl.Products.InAppProductIdentifier.ContainsKey(model.ProductId) &&
                                        App.AppPurchaseCtrl.Products.InAppBillingMapping.ContainsKey(App.AppPurchaseCtrl.Products.InAppProductIdentifier[model.ProductId])
                                        )
                                {
                                    // The condition above checks each key before any indexing.
                                    // ProductId maps through InAppProductIdentifier to a key, and
                                    // that key maps through InAppBillingMapping to the billing
                                    // product, so neither lookup meets a missing key. A null
                                    // ProductId or a missing entry disables the button and leaves
                                    // "N/A".
                                    InAppBillingProduct inAppBillingProductitem =
                                                            App.AppPurchaseCtrl.Products.InAppBillingMapping[App.AppPurchaseCtrl.Products.InAppProductIdentifier[model.ProductId]];
                                    // A mapped entry can itself be null; the button is then
                                    // disabled instead of showing a price.
                                    if (inAppBillingProductitem != null)
                                    {
                                        // The plugin's LocalizedPrice becomes the caption in place
                                        // of "N/A".
                                        BuyImageButtonText.Text = inAppBillingProductitem.LocalizedPrice;
                                    }
                                    else { BuyImageButton.IsEnabled = false; }
                                }
                                else { BuyImageButton.IsEnabled = false; }
                            }
                        }
                        else
                        {
                            // Outside catalog mode IsNew plays no part: Access 0 or Purchased goes
                            // straight to play and download, and the overflow button is enabled.
                            if (Access == 0 || purchaseState == (int)InAppPurchaseState.Purchased)
                            {
                                BuyImageButton.IsVisible = false;
                                ADDImageButton.IsVisible = false;
                                //Play/Pause Button
                                PlayImageButton.IsVisible = true;
                                PendingImageButton.IsVisible = false;
                                //Download Button
                                DownloadImgBtnGrid.IsVisible = true;
                                SampleImgBtn.IsVisible = false;
                                OverflowImageButton.IsEnabled = true;
                            }
                            else if (purchaseState == (int)InAppPurchaseState.Purchasing)
                            {
                                // A pending purchase shows the pending indicator and the sample
                                // button, with the overflow button disabled.
                                BuyImageButton.IsVisible = false;
                                ADDImageButton.IsVisible = false;
                                //Play/Pause Button
                                PlayImageButton.IsVisible = false;
                                PendingImageButton.IsVisible = true;

                                //Download Button
                                DownloadImgBtnGrid.IsVisible = false;
                                SampleImgBtn.IsVisible = true;
                                OverflowImageButton.IsEnabled = false;
                            }
                            else if (Access == 1 || purchaseState == (int)InAppPurchaseState.Failed)
                            {
                                // The same price lookup as in catalog mode follows; the overflow
                                // button stays disabled while the lecture can only be bought.
                                BuyImageButton.IsVisible = true;
                                ADDImageButton.IsVisible = false;
                                PlayImageButton.IsVisible = false;
                                BuyImageButton.IsEnabled = true;
                                PendingImageButton.IsVisible = false;
                                DownloadImgBtnGrid.IsVisible = false;
                                SampleImgBtn.IsVisible = true;
                                OverflowImageButton.IsEnabled = false;
                                if (App.AppPurchaseCtrl == null || App.AppPurchaseCtrl.Products.InAppBillingMapping.Count == 0)
                                {
                                    if (model.IsFreeContent)
                                    {
                                        BuyImageButtonText.Text = "FREE";
                                    }
                                    else
                                    {
                                        BuyImageButton.IsEnabled = false;
                                    }
                                }
                                else if (model.ProductId != null && App.AppPurchaseCtrl.Products.InAppBillingMapping.Count > 0 &&
                                        App.AppPurchaseCtrl.Products.InAppProductIdentifier.Count > 0 &&
                                        App.AppPurchaseCtrl.Products.InAppProductIdentifier.ContainsKey(model.ProductId) &&
                                        App.AppPurchaseCtrl.Products.InAppBillingMapping.ContainsKey(App.AppPurchaseCtrl.Products.InAppProductIdentifier[model.ProductId])
                                        )
                                {
                                    InAppBillingProduct inAppBillingProductitem =
                                                            App.AppPurchaseCtrl.Products.InAppBillingMapping[App.AppPurchaseCtrl.Products.InAppProductIdentifier[model.ProductId]];
                                    if (inAppBillingProductitem != null)
                                    {
                                        BuyImageButtonText.Text = inAppBillingProductitem.LocalizedPrice;
                                    }
                                    else { BuyImageButton.IsEnabled = false; }
                                }
                                else { BuyImageButton.IsEnabled = false; }
                            }
                            else { 
                                // Any remaining state, such as an Access value other than 0 or 1
                                // with no matching purchase state, is shown like an owned lecture:
                                // play and download visible, overflow enabled.
                                BuyImageButton.IsVisible = false; 
                                ADDImageButton.IsVisible = false;
                                PlayImageButton.IsVisible = true;
                                PendingImageButton.IsVisible = false;
                                DownloadImgBtnGrid.IsVisible = true;
                                SampleImgBtn.IsVisible = false;
                                OverflowImageButton.IsEnabled = true;
                            }
                        }
                        // The local database is queried by LectureId, and a null result means no
                        // stored record for this lecture. The local variable shadows the
                        // isDownloaded field, hence this.isDownloaded in the assignments below.
                        var isDownloaded = await App.Database.GetLectureAsyncById(model.LectureId);
                        if (isDownloaded == null)
                        {
                            this.isDownloaded = false;
                            isDownloadImgBtnVIsible = true;
                            isDownloadProgressViewVIsible = false;
                            // The icon is chosen from the theme in effect at bind time, unlike the
                            // stars set with SetOnAppTheme; after a theme switch this image stays
                            // until the cell binds again.
                            DownloadImgBtnSource = ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.{(Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png")}", typeof(CardView).GetTypeInfo().Assembly);
                        }
                        else
                        {
                            // An active download shows the progress view in place of the button.
                            // isDownloading is checked first, so it wins if both flags are set; a
                            // record with neither flag set changes none of these download fields.
                            if (isDownloaded.isDownloading)
                            {
                                this.isDownloaded = false;
                                isDownloadImgBtnVIsible = false;
                                isDownloadProgressViewVIsible = true;
                            }
                            else if (isDownloaded.isDownloaded)
                            {
                                this.isDownloaded = true;
                                
                                isDownloadImgBtnVIsible = true;
                                isDownloadProgressViewVIsible = false;
                                // Like the not-downloaded icon, this one is picked from the theme
                                // at bind time only.
                                DownloadImgBtnSource = ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.{(Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadedOnLight.png" : "DownloadedOnDark.png")}", typeof(CardView).GetTypeInfo().Assembly);
                            }
                        }
                        // IsCellSelected mirrors the model's isSelected flag, and the checkbox
                        // image follows the same flag in the current theme.
                        IsCellSelected = model.isSelected;
                        if (model.isSelected)
                        {
                            imgSelection.Source = ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.{(Application.Current.RequestedTheme == OSAppTheme.Light ? "CheckboxOn.png" : "CheckboxOnDark.png")}", typeof(CardView).GetTypeInfo().Assembly);
                        }
                        else
                        {
                            imgSelection.Source = ImageSource.FromResource($"{Basepage.AssemblyName}.Resources.Images.{(Application.Current.RequestedTheme == OSAppTheme.Light ? "CheckboxOff.png" : "CheckboxOffDark.png")}", typeof(CardView).GetTypeInfo().Assembly);

                        }
                        // CellViewSelectState receives true or false on every bind, taken from the
                        // model's isTableviewEdited flag.
                        if (model.isTableviewEdited)
                        {
                            CellViewSelectState(true);
                        }
                        else
                        {
                            CellViewSelectState(false);
                        }
                    }

                    // Runs whenever a binding context is present, even when LectureObj is null,
                    // and only after the awaits above have finished.
                    DownloadAudioStatus();
                }
            }
        
                catch (Exception ex)
            {
                // The error is logged with a fixed message through AnalyticsLogError and not
                // rethrown, so a failure leaves the cell with whatever steps had already
                // completed.
                ex.AnalyticsLogError("Error OnBindingContextChanged  for cardview");
            }
        }
        #endregion
    }
}
