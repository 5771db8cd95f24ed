/*
 * Static wrapper around the Prime31 in-app purchase plugin. Init must run first: it starts the
 * plugin with the Android key and subscribes a Google purchase-success handler that logs the
 * purchase and reports a payment analytics event priced from itemsPrise. RequestProduct fills
 * itemsPrise from the store's product list, so it has to finish before that handler runs. The
 * purchase methods forward a product id to the plugin and keep the success callback in
 * RewardedAction, while RestoreProduct checks the Android purchased-items list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class PurchasesManager : MonoBehaviour {
    static string androidKey;
    
    static string _productID;
    
    static string b64 = "ewoJInNpZ25hdHVyZSIgPSAiQXptajVPSWlyWG1HWklXR0laK1ZMTXBuS2xaMVZhY3h6RnNJKzJiNGxxMTNoR1VFOVErTFptZ09LZzhZRnBWRERkWE9VbjcwL3pUUFVzd04vWjZ0QmVHczBLakJUZVdZRGhBb08xTytDRCtLVGkwd1NXdFN0d1pGUSthOHlxVXVIYndJNWJ4dFdHa1FpcVQ1b1lGODFXZkF6c1hZc0NDZklSL1REZFZMOEtaR0YxS0JnUEVRYUhxTmNGeGsvTkMyOGp4MWJiY2VzVmt5amcyMTNLTlhod3ViYUdkWWoyVU40MGsvc2gvZDdJcE14bVJOSUo4djhCem9ENVREdEQ5SGNHR3lsR3hIVktOdUIvUmYvb3NHUysxTVVDeGRGNmVNZDIzYlpKUnVkUmhNUzB1ek5ONVgyWUpuR2tGRWZZNkpuSHByQURvYkRicXBTVDZBYU1xY3hoRUFBQVdBTUlJRmZEQ0NCR1NnQXdJQkFnSUlEdXRYaCtlZUNZMHdEUVlKS29aSWh2Y05BUUVGQlFBd2daWXhDekFKQmdOVkJBWVRBbFZUTVJNd0VRWURWUVFLREFwQmNIQnNaU0JKYm1NdU1Td3dLZ1lEVlFRTERDTkJjSEJzWlNCWGIzSnNaSGRwWkdVZ1JHVjJaV3h2Y0dWeUlGSmxiR0YwYVc5dWN6RkVNRUlHQTFVRUF3dzdRWEJ3YkdVZ1YyOXliR1IzYVdSbElFUmxkbVZzYjNCbGNpQlNaV3hoZEdsdmJuTWdRMlZ5ZEdsbWFXTmhkR2x2YmlCQmRYUm9iM0pwZEhrd0hoY05NVFV4TVRFek1ESXhOVEE1V2hjTk1qTXdNakEzTWpFME9EUTNXakNCaVRFM01EVUdBMVVFQXd3dVRXRmpJRUZ3Y0NCVGRHOXlaU0JoYm1RZ2FWUjFibVZ6SUZOMGIzSmxJRkpsWTJWcGNIUWdVMmxuYm1sdVp6RXNNQ29HQTFVRUN3d2pRWEJ3YkdVZ1YyOXliR1IzYVdSbElFUmxkbVZzYjNCbGNpQlNaV3hoZEdsdmJuTXhFekFSQmdOVkJBb01Da0Z3Y0d4bElFbHVZeTR4Q3pBSkJnTlZCQVlUQWxWVE1JSUJJakFOQmdrcWhraUc5dzBCQVFFRkFBT0NBUThBTUlJQkNnS0NBUUVBcGMrQi9TV2lnVnZXaCswajJqTWNqdUlqd0tYRUpzczl4cC9zU2cxVmh2K2tBdGVYeWpsVWJYMS9zbFFZbmNRc1VuR09aSHVDem9tNlNkWUk1YlNJY2M4L1cwWXV4c1FkdUFPcFdLSUVQaUY0MWR1MzBJNFNqWU5NV3lwb041UEM4cjBleE5LaERFcFlVcXNTNCszZEg1Z1ZrRFV0d3N3U3lvMUlnZmRZZUZScjZJd3hOaDlLQmd4SFZQTTNrTGl5a29sOVg2U0ZTdUhBbk9DNnBMdUNsMlAwSzVQQi9UNXZ5c0gxUEttUFVockFKUXAyRHQ3K21mNy93bXYxVzE2c2MxRkpDRmFKekVPUXpJNkJBdENnbDdaY3NhRnBhWWVRRUdnbUpqbTRIUkJ6c0FwZHhYUFEzM1k3MkMzWmlCN2o3QWZQNG83UTAvb21WWUh2NGdOSkl3SURBUUFCbzRJQjF6Q0NBZE13UHdZSUt3WUJCUVVIQVFFRU16QXhNQzhHQ0NzR0FRVUZCekFCaGlOb2RIUndPaTh2YjJOemNDNWhjSEJzWlM1amIyMHZiMk56Y0RBekxYZDNaSEl3TkRBZEJnTlZIUTRFRmdRVWthU2MvTVIydDUrZ2l2Uk45WTgyWGUwckJJVXdEQVlEVlIwVEFRSC9CQUl3QURBZkJnTlZIU01FR0RBV2dCU0lKeGNKcWJZWVlJdnM2N3IyUjFuRlVsU2p0ekNDQVI0R0ExVWRJQVNDQVJVd2dnRVJNSUlCRFFZS0tvWklodmRqWkFVR0FUQ0IvakNCd3dZSUt3WUJCUVVIQWdJd2diWU1nYk5TWld4cFlXNWpaU0J2YmlCMGFHbHpJR05sY25ScFptbGpZWFJsSUdKNUlHRnVlU0J3WVhKMGVTQmhjM04xYldWeklHRmpZMlZ3ZEdGdVkyVWdiMllnZEdobElIUm9aVzRnWVhCd2JHbGpZV0pzWlNCemRHRnVaR0Z5WkNCMFpYSnRjeUJoYm1RZ1kyOXVaR2wwYVc5dWN5QnZaaUIxYzJVc0lHTmxjblJwWm1sallYUmxJSEJ2YkdsamVTQmhibVFnWTJWeWRHbG1hV05oZEdsdmJpQndjbUZqZEdsalpTQnpkR0YwWlcxbGJuUnpMakEyQmdnckJnRUZCUWNDQVJZcWFIUjBjRG92TDNkM2R5NWhjSEJzWlM1amIyMHZZMlZ5ZEdsbWFXTmhkR1ZoZFhSb2IzSnBkSGt2TUE0R0ExVWREd0VCL3dRRUF3SUhnREFRQmdvcWhraUc5Mk5rQmdzQkJBSUZBREFOQmdrcWhraUc5dzBCQVFVRkFBT0NBUUVBRGFZYjB5NDk0MXNyQjI1Q2xtelQ2SXhETUlKZjRGelJqYjY5RDcwYS9DV1MyNHlGdzRCWjMrUGkxeTRGRkt3TjI3YTQvdncxTG56THJSZHJqbjhmNUhlNXNXZVZ0Qk5lcGhtR2R2aGFJSlhuWTR3UGMvem83Y1lmcnBuNFpVaGNvT0FvT3NBUU55MjVvQVE1SDNPNXlBWDk4dDUvR2lvcWJpc0IvS0FnWE5ucmZTZW1NL2oxbU9DK1JOdXhUR2Y4YmdwUHllSUdxTktYODZlT2ExR2lXb1IxWmRFV0JHTGp3Vi8xQ0tuUGFObVNBTW5CakxQNGpRQmt1bGhnd0h5dmozWEthYmxiS3RZZGFHNllRdlZNcHpjWm04dzdISG9aUS9PamJiOUlZQVlNTnBJcjdONFl0UkhhTFNQUWp2eWdhWndYRzU2QWV6bEhSVEJoTDhjVHFBPT0iOwoJInB1cmNoYXNlLWluZm8iID0gImV3b0pJbTl5YVdkcGJtRnNMWEIxY21Ob1lYTmxMV1JoZEdVdGNITjBJaUE5SUNJeU1ERTJMVEE1TFRFMUlEQXpPakUwT2pRMElFRnRaWEpwWTJFdlRHOXpYMEZ1WjJWc1pYTWlPd29KSW5WdWFYRjFaUzFwWkdWdWRHbG1hV1Z5SWlBOUlDSm1ZalJoWlRSaFpHTmxOR1ZpTkRaaFlURTNaVEU1T0RReE1HTXlNVE0wTWpSaVlqUTJZamcySWpzS0NTSnZjbWxuYVc1aGJDMTBjbUZ1YzJGamRHbHZiaTFwWkNJZ1BTQWlNVEF3TURBd01ESXpOak15TkRNd055STdDZ2tpWW5aeWN5SWdQU0FpTUNJN0Nna2lkSEpoYm5OaFkzUnBiMjR0YVdRaUlEMGdJakV3TURBd01EQXlNell6TWpRek1EY2lPd29KSW5GMVlXNTBhWFI1SWlBOUlDSXhJanNLQ1NKdmNtbG5hVzVoYkMxd2RYSmphR0Z6WlMxa1lYUmxMVzF6SWlBOUlDSXhORGN6T1RNME5EZzBPREF4SWpzS0NTSjFibWx4ZFdVdGRtVnVaRzl5TFdsa1pXNTBhV1pwWlhJaUlEMGdJa00zTlRnMU5FUXdMVFk1UTBZdE5EYzJNeTA1T1RBM0xUVXdSRGMxTlRJd1JESTNRaUk3Q2draWNISnZaSFZqZEMxcFpDSWdQU0FpWTI5dExrZHZiR1JsYmt0bGVWTjBkV1JwYnk1TllYaEtkVzF3TGxKMVltbGxjMUJoWTJzeElqc0tDU0pwZEdWdExXbGtJaUE5SUNJeE1URXlPVE16TmpNMUlqc0tDU0ppYVdRaUlEMGdJbU52YlM1SGIyeGtaVzVMWlhsVGRIVmthVzh1VFdGNFNuVnRjQ0k3Q2draWNIVnlZMmhoYzJVdFpHRjBaUzF0Y3lJZ1BTQWlNVFEzTXprek5EUTRORGd3TVNJN0Nna2ljSFZ5WTJoaGMyVXRaR0YwWlNJZ1BTQWlNakF4Tmkwd09TMHhOU0F4TURveE5EbzBOQ0JGZEdNdlIwMVVJanNLQ1NKd2RYSmphR0Z6WlMxa1lYUmxMWEJ6ZENJZ1BTQWlNakF4Tmkwd09TMHhOU0F3TXpveE5EbzBOQ0JCYldWeWFXTmhMMHh2YzE5QmJtZGxiR1Z6SWpzS0NTSnZjbWxuYVc1aGJDMXdkWEpqYUdGelpTMWtZWFJsSWlBOUlDSXlNREUyTFRBNUxURTFJREV3T2pFME9qUTBJRVYwWXk5SFRWUWlPd3A5IjsKCSJlbnZpcm9ubWVudCIgPSAiU2FuZGJveCI7CgkicG9kIiA9ICIxMDAiOwoJInNpZ25pbmctc3RhdHVzIiA9ICIwIjsKfQ==";
    
    static string base64 = string.Empty;


    /// <summary>
    /// Price strings keyed by product id, filled by RequestProduct; the success handler reads it
    /// with the indexer, which throws KeyNotFoundException for a product never listed.
    /// </summary>
    public static Dictionary<string, string> itemsPrise = new Dictionary<string, string>();


    /// <summary>
    /// Splits on double quotes and returns the token two places after the first token equal to
    /// targetName, or empty if there is none. For x "a" = "b" the tokens are x, a, =, b and an
    /// empty tail, so target a at index 1 yields b at index 3. A match among the last two tokens
    /// indexes past the array and throws.
    /// </summary>
    static string Converter(string str, string targetName)
    {
        string[] nodes = str.Split('\"');
        var data = string.Empty;
        for (var i = 0; i < nodes.Length; i++)
        {
            if (targetName == nodes[i])
            {
                data = nodes[i + 2];
                break;
            }
        }
        return data;
    }

    /// <summary>
    /// Each call subscribes one more success handler, so calling it twice reports every purchase
    /// twice.
    /// </summary>
    public static void Init()
    {
        androidKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
      
        IAP.init(androidKey);



        // Runs for Google Play purchases only; the analytics event always uses the cached store
        // price with a fixed USD code.
        GoogleIABManager.purchaseSucceededEvent += purchase =>
        {
            Log.Write("--------------------------------");
            Log.Write("purchase.developerPayload = " + purchase.developerPayload);
            Log.Write("--------------------------------");

            Log.Write("purchase.orderId = " + purchase.orderId);
            Log.Write("--------------------------------");
            Log.Write(" purchase.originalJson = " + purchase.originalJson);
            Log.Write("--------------------------------");
            Log.Write(" purchase.packageName = " + purchase.packageName);
            Log.Write("--------------------------------");

            Log.Write(" purchase.productId = " + purchase.productId);
            Log.Write("--------------------------------");
            Log.Write(" purchase.purchaseState.ToString() = " + purchase.purchaseState.ToString());
            Log.Write("--------------------------------");
            Log.Write(" purchase.purchaseTime.ToString() = " + purchase.purchaseTime.ToString());
            // Reads purchaseTime as a UTC Windows file time.
            Log.Write(" purchase.purchaseTime.ToString() = " + DateTime.FromFileTimeUtc(purchase.purchaseTime));
            Log.Write("--------------------------------");
            Log.Write(" purchase.purchaseToken = " + purchase.purchaseToken);
            Log.Write("--------------------------------");
            Log.Write("purchase.signature = " + purchase.signature);
            Log.Write("--------------------------------");

            Log.Write(" purchase.type = " + purchase.type);
            Log.Write("--------------------------------");

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("paymentId", purchase.orderId);
            // RequestProduct must have listed this product before the purchase completes, or this
            // line throws.
            param.Add("inAppPrice", itemsPrise[purchase.productId]);            
            param.Add("inAppName", purchase.productId);
            param.Add("inAppCurrencyISOCode", "USD");
            

            AnalyticManager.ReportEvent("payment", param);
        };

    }

    static Action<GooglePurchase> _restorePurchaseAction;

    static Action<List<IAPProduct>> RecievedProductsAction;

 

    /// <summary>
    /// Requests the same eight ids for both platforms and merges the returned prices into
    /// itemsPrise; the callback runs later, so prices are absent until it fires.
    /// </summary>
    public static void RequestProduct()
    {
        Log.Write("Start Request product");
        string[] sku_IDs = new string[] { "com.sunbeam.cyberunity.400", "com.sunbeam.cyberunity.1250", "com.sunbeam.cyberunity.3200", "com.sunbeam.cyberunity.6500", "com.sunbeam.cyberunity.15000", "com.sunbeam.cyberunity.50000" ,
         "com.sunbeam.cyberunity.subscriptionweek2", "com.sunbeam.cyberunity.subscriptionmonth2"
        };
        
        string[] iOS_IDs = new string[] { "com.sunbeam.cyberunity.400", "com.sunbeam.cyberunity.1250", "com.sunbeam.cyberunity.3200", "com.sunbeam.cyberunity.6500", "com.sunbeam.cyberunity.15000", "com.sunbeam.cyberunity.50000",
            "com.sunbeam.cyberunity.subscriptionweek2", "com.sunbeam.cyberunity.subscriptionmonth2" };

        IAP.requestProductData(iOS_IDs, sku_IDs, productList =>
        {
            Log.Write("Product list received");
            Prime31.Utils.logObject(productList);

            Log.Write(itemsPrise.Count.ToString());

            if (productList != null)
            {
                foreach (var iapP in productList)
                {
                    Log.Write(iapP.productId + " = " + iapP.price);
                    // Existing keys are kept, so a repeat request never updates a cached price; a
                    // null list leaves the cache as it was.
                    if (!itemsPrise.ContainsKey(iapP.productId))
                        itemsPrise.Add(iapP.productId, iapP.price);
                }
            }

            Log.Write(itemsPrise.Count.ToString());
        });
    }
    public static void RestoreTransactionIOS() { }
  

    /// <summary>
    /// Holds the success callback of the last successful purchase; a failed purchase clears it to
    /// null.
    /// </summary>
    static System.Action RewardedAction = null;
    /// <summary>
    /// Starts a consumable purchase and, when the store answers, invokes exactly one of the two
    /// callbacks, skipping a null one; on success the callback also stays in RewardedAction.
    /// </summary>
    public static void PurchaseConsumable(string productId, System.Action purchaseActionSuccess, System.Action purchaseActionReject)
    {
        Log.Write("PurchaseConsumable");

        Prime31.IAP.purchaseConsumableProduct(productId, (bool didSucceed, string error) =>
        {

            Log.Write("purchasing product " + productId + " result: " + didSucceed);

            // The reject callback runs before RewardedAction is cleared.
            if (!didSucceed)
            {
                Log.Write("purchase error: " + error);
                if(purchaseActionReject != null)
                    purchaseActionReject.Invoke();

                RewardedAction = null;
            }
            else
            {
                Log.Write("RewardedAction = purchaseActionSuccess");
                RewardedAction = purchaseActionSuccess;
                if(purchaseActionSuccess != null)
                    purchaseActionSuccess.Invoke();
                Log.Write("Исполняю");
            }
        });
    }




    /// <summary>
    /// Unlike PurchaseConsumable, invokes no callback itself: success only stores purchaseAction in
    /// RewardedAction and failure clears it.
    /// </summary>
    public static void PurchaseNonConsumable(string productId, System.Action purchaseAction)
    {
        Prime31.IAP.purchaseNonconsumableProduct(productId, (bool didSucceed, string error) =>
        {
            Log.Write("purchasing product " + productId + " result: " + didSucceed);

            if (!didSucceed)
            {
                Log.Write("purchase error: " + error);
                RewardedAction = null;
            }
            else
            {
                Log.Write("RewardedAction = purchaseAction");
                RewardedAction = purchaseAction;
            }
        });
    }


    /// <summary>
    /// Returns true when any Android purchased item matches sku and is in the Purchased state; the
    /// loop keeps scanning after a match, and an empty list gives false.
    /// </summary>
    public static bool RestoreProduct(string sku)
    {
        bool isActive = false;
        foreach (GooglePurchase item in IAP.androidPurchasedItems)
        {
            if (item.productId == sku && item.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                isActive = true;
            }
        }
        return isActive;
    }

}
