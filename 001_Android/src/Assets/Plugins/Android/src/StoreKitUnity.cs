/*
 * Wraps an Android in-app store behind static calls. InitPlugin creates a persistent receiver
 * object, binds a native launcher object, then fills a table of store keys and a product list
 * parsed from a built-in string. purchaseProduct translates a product id into its store key before
 * calling native code. The outcome comes back through the extern callbacks, which set static flags
 * that callers poll with WaitingForPurchase and isOKTransaction. Every field is static and shared
 * across the class, and the same native object also opens the records mail.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime;

public class StoreKitUnity : MonoBehaviour {
	
	private static StoreKitUnity m_Instance = null;
	
	/// <summary>
	/// Lazily creates a GameObject holding this component and marks it to survive scene loads, so
	/// later calls get the same instance; Unity's == also treats a destroyed instance as null,
	/// which makes it be rebuilt.
	/// </summary>
	public static StoreKitUnity Instance()
	{
		if(m_Instance == null)
		{
			GameObject go = new GameObject("StoreKitUnity");
			m_Instance =  go.AddComponent<StoreKitUnity>();
			GameObject.DontDestroyOnLoad(m_Instance);
		}
		
		return m_Instance;
	}
	
	public enum storeKitState{NoInitializated,Initializing,Initializated};
	/// <summary>
	/// Moves to Initializing in InitPlugin and to Initializated at the end of doSplitString;
	/// failedTransaction(2) drops it back to NoInitializated so InitPlugin will run again.
	/// </summary>
	public static storeKitState storeState = storeKitState.NoInitializated;

	/// <summary>
	/// These three flags are polled by callers; purchaseProduct raises the pending flag and clears
	/// the OK flag, and completeTransaction or failedTransaction resolves both.
	/// </summary>
	private static bool bIsPendingPurchase = false;
	private static bool bIsOKTransaction = false;
	private static bool bShowNotifyFailedTransaction = false;

	public delegate void RestoreTransactionDelegate(string productIdentifier, string purchase_date);
	public static RestoreTransactionDelegate RestoreTransaction;

	public delegate void UpdateShopDelegate();
	public static UpdateShopDelegate UpdateShop;

	private static AndroidJavaObject store_china;
	/// <summary>
	/// Maps a store key to a product id; some keys are the product id itself, so they map to
	/// themselves.
	/// </summary>
	private static Dictionary<string, string> store_codes = new Dictionary<string, string>();
	
	public struct Product
	{
		public string id;
    	public string price;
		public float productValue;
  	}
	
	private static List<Product> productList = new List<Product>();
 
	/// <summary>
	/// Linear search returning the first match; on a miss it returns a sentinel with id "noID",
	/// empty price and zero value rather than failing, so callers must compare the id to tell.
	/// </summary>
	public static Product GetProductOfThisId( string id )
	{
		foreach( Product p in productList )
		{
			if( p.id == id )
				return p;
		}
		
		Product emptyProd = new Product();
		emptyProd.id = "noID";
		emptyProd.price =  string.Empty;
		emptyProd.productValue = 0;
		
		return emptyProd;
	}
	
	public static bool isOKTransaction()
	{
		return bIsOKTransaction;
	}

	public static bool ShowFailedTransaction()
	{
		return bShowNotifyFailedTransaction;
	}

  	public static bool WaitingForPurchase()
	{
		return bIsPendingPurchase;
	}

	public static void InitPlugin()
	{
		Instance();
		
		// Guards against running setup twice; because doSplitString appends to productList, a
		// second run would add duplicate products.
		if(storeState == storeKitState.Initializing || storeState == storeKitState.Initializated)
			return;
		
		storeState = storeKitState.Initializing;
		
		_InitPlugin();
		_InitStoreCodes();
	}

  	public static bool canMakePayments()
  	{
    	return _canMakePayments();
  	}
  
 	/// <summary>
 	/// Does nothing, and leaves the flags as they were, when payments are unavailable or the id is
 	/// null, so a caller waiting on WaitingForPurchase would not see a pending purchase.
 	/// </summary>
 	public static void purchaseProduct(string productIdentifier, int quantity)
  	{
	    if( canMakePayments()  &&  productIdentifier != null ) 
		{
	      bIsPendingPurchase = true;
	      bIsOKTransaction = false;
	      _purchaseProduct(productIdentifier, 1);
		}
 	}
 
	public static string getProductsIdAndPrice()
	{
		return _getProductsIdAndPrice();
  	}
		
	public static void completeTransaction()
	{
		bIsPendingPurchase = false;
		bIsOKTransaction = true; 
	}

	public static void failedTransaction(int state)
	{
		bIsPendingPurchase = false;
		bIsOKTransaction = false;
		// Only state 1 asks the UI to show a failure notice; any other state clears that request.
		bShowNotifyFailedTransaction =  (state == 1)? true : false;
		
		if(state == 2)
			storeState = storeKitState.NoInitializated;
	}

  	public static void restoreCompletedTransactions()
	{
		_restoreCompletedTransactions();
  	}

  	public static void restoreTransaction(string productsId , string purchase_date)
  	{
   		if(RestoreTransaction != null)
   		   RestoreTransaction(productsId,purchase_date);
  	}
  
     /// <summary>
     /// Expects entries "key:price text:value" separated by ';'. For "01:2 CNY:2", j is ["01","2
     /// CNY","2"], and "01" is found in store_codes, so id becomes the product ending in inapp.016,
     /// price "2 CNY" and value 2. An entry with fewer than three fields, or a trailing ';', throws
     /// on indexing. A value that Convert.ToSingle cannot parse in the current culture throws as
     /// well.
     /// </summary>
     public static void doSplitString(string productsIdAndPrice)
     {
  		string []prodList = productsIdAndPrice.Split(';');
		
		Product holder = new Product();
		
		foreach(string s in prodList )
		{
			string[] j = s.Split(':');
			
			// On a miss TryGetValue leaves holder.id null, so the raw key is used as the id
			// instead.
			if(!store_codes.TryGetValue(j[0], out holder.id))
			{
				holder.id = j[0];
			}
			
			holder.price = j[1];
			holder.productValue = Convert.ToSingle(j[2]);
			
			// Product is a struct, so Add stores a copy and reusing holder across iterations is
			// fine.
			productList.Add(holder);
		}

		if( UpdateShop != null )
		   UpdateShop();
		
		// Initialization only counts as finished once the list is built and UpdateShop has been
		// notified.
		storeState =  storeKitState.Initializated;
    }
	
	//Seek store_code
	
	private static string getStoreKey(string product)
	{
		foreach( KeyValuePair<string,string> kvp in store_codes )
		{
			if(kvp.Value == product)
			{
				return kvp.Key;
			}
		}
		
		return string.Empty;
	}
	
	//PRIVAVE CONTENTS !!!
	
	private static string tienda = "ChinaMovile";
	
	private static void _InitPlugin()
	{
		if(tienda == "ChinaMovile"){
		AndroidJavaClass fl = new AndroidJavaClass("com.weldator.jetbee.Launcher");
		// Keeps the native object that every later store and mail call goes through, so
		// _canMakePayments and _purchaseProduct need _InitPlugin to have run first.
		store_china = fl.GetStatic<AndroidJavaObject>("launcher");}
		else{
		AndroidJavaClass fl = new AndroidJavaClass("com.weldator.jetbee.Launcher_Unicom");
		store_china = fl.GetStatic<AndroidJavaObject>("launcher");}
	}
	
	private static void _InitStoreCodes()
	{
		// Cleared first because Dictionary.Add throws on a duplicate key, which would otherwise
		// happen on a second initialization.
		store_codes.Clear();
		
		String productsId_And_Prize = string.Empty;
		
		if(tienda == "ChinaMovile"){
		store_codes.Add("com.melvifen.jetbee.inapp.001","com.melvifen.jetbee.inapp.001");
		store_codes.Add("com.melvifen.jetbee.inapp.002","com.melvifen.jetbee.inapp.002");
		store_codes.Add("com.melvifen.jetbee.inapp.003","com.melvifen.jetbee.inapp.003");
		store_codes.Add("com.melvifen.jetbee.inapp.004","com.melvifen.jetbee.inapp.004");
		store_codes.Add("com.melvifen.jetbee.inapp.005","com.melvifen.jetbee.inapp.005");		
		store_codes.Add("10","com.melvifen.jetbee.inapp.006");
		store_codes.Add("07","com.melvifen.jetbee.inapp.007");
		store_codes.Add("06","com.melvifen.jetbee.inapp.012");

		store_codes.Add("08","com.melvifen.jetbee.inapp.025");
		store_codes.Add("com.melvifen.jetbee.inapp.026","com.melvifen.jetbee.inapp.026");		
		
		store_codes.Add("09","com.melvifen.jetbee.inapp.024");
		
		store_codes.Add("01","com.melvifen.jetbee.inapp.016");
		store_codes.Add("02","com.melvifen.jetbee.inapp.017");
		store_codes.Add("03","com.melvifen.jetbee.inapp.018");
		
		store_codes.Add("com.melvifen.jetbee.inapp.019","com.melvifen.jetbee.inapp.019");
				
		store_codes.Add("04","com.melvifen.jetbee.inapp.020");
		store_codes.Add("com.melvifen.jetbee.inapp.021","com.melvifen.jetbee.inapp.021");
		
		store_codes.Add("05","com.melvifen.jetbee.inapp.023");
		
		// Keys here must match store_codes keys to be mapped to product ids; ids with no key entry
		// keep the raw key as their id.
		productsId_And_Prize = "01:2 CNY:2;" +
							   "02:4 CNY:4;" +
							   "03:10 CNY:10;" +
							   "04:30 CNY:30;" +
							   "05:6 CNY:6;" +
							   "06:12 CNY:12;" +
							   "07:1 CNY:1;" +
							   "08:9 CNY:9;" +
							   "09:7 CNY:7;" +
							   "10:5 CNY:5;" +
							   
							   "com.melvifen.jetbee.inapp.001:beechips:39000;" + 
							   "com.melvifen.jetbee.inapp.002:beechips:4900;" +
							   "com.melvifen.jetbee.inapp.003:beechips:19000;" +
							   "com.melvifen.jetbee.inapp.004:beechips:5900;" +
							   "com.melvifen.jetbee.inapp.005:beechips:3900;" +
							   
							   "com.melvifen.jetbee.inapp.019:beechips:0;" +
							   "com.melvifen.jetbee.inapp.021:beechips:0;"	+
							   "com.melvifen.jetbee.inapp.026:beechips:5900";}
		else{
		store_codes.Add("com.melvifen.jetbee.inapp.001","com.melvifen.jetbee.inapp.001");
		store_codes.Add("com.melvifen.jetbee.inapp.002","com.melvifen.jetbee.inapp.002");
		store_codes.Add("com.melvifen.jetbee.inapp.003","com.melvifen.jetbee.inapp.003");
		store_codes.Add("com.melvifen.jetbee.inapp.004","com.melvifen.jetbee.inapp.004");
		store_codes.Add("com.melvifen.jetbee.inapp.005","com.melvifen.jetbee.inapp.005");		
		store_codes.Add("011","com.melvifen.jetbee.inapp.006");
		store_codes.Add("012","com.melvifen.jetbee.inapp.007");
		store_codes.Add("008","com.melvifen.jetbee.inapp.012");

		store_codes.Add("009","com.melvifen.jetbee.inapp.025");
		store_codes.Add("com.melvifen.jetbee.inapp.026","com.melvifen.jetbee.inapp.026");		
		
		store_codes.Add("010","com.melvifen.jetbee.inapp.024");
		
		store_codes.Add("001","com.melvifen.jetbee.inapp.016");
		store_codes.Add("002","com.melvifen.jetbee.inapp.017");
		store_codes.Add("005","com.melvifen.jetbee.inapp.018");
		
		store_codes.Add("com.melvifen.jetbee.inapp.019","com.melvifen.jetbee.inapp.019");
				
		store_codes.Add("006","com.melvifen.jetbee.inapp.020");
		store_codes.Add("com.melvifen.jetbee.inapp.021","com.melvifen.jetbee.inapp.021");
		
		store_codes.Add("007","com.melvifen.jetbee.inapp.023");
		
		productsId_And_Prize = "001:2 CNY:2;" +
							   "002:4 CNY:4;" +
							   "005:10 CNY:10;" +
							   "006:30 CNY:30;" +
							   "007:6 CNY:6;" +
							   "008:12 CNY:12;" +
							   "012:1 CNY:1;" +
							   "009:9 CNY:9;" +
							   "010:7 CNY:7;" +
							   "011:5 CNY:5;" +
							   
							   "com.melvifen.jetbee.inapp.001:beechips:39000;" + 
							   "com.melvifen.jetbee.inapp.002:beechips:4900;" +
							   "com.melvifen.jetbee.inapp.003:beechips:19000;" +
							   "com.melvifen.jetbee.inapp.004:beechips:5900;" +
							   "com.melvifen.jetbee.inapp.005:beechips:3900;" +
							   
							   "com.melvifen.jetbee.inapp.019:beechips:0;" +
							   "com.melvifen.jetbee.inapp.021:beechips:0;"	+
							   "com.melvifen.jetbee.inapp.026:beechips:5900";}
		
		// Parses the table, fills productList and finishes initialization.
		doSplitString(productsId_And_Prize);
	}

	private static bool _canMakePayments()
	{
		return store_china.Call<bool>("_canMakePayments");
	}
	
	private static void _purchaseProduct(string productIdentifier, int quantity)
	{
		// Native code receives the store key, not the product id; an unmapped id is sent as an
		// empty string.
		string p = getStoreKey(productIdentifier);
		store_china.Call("_comprar",p,quantity);
	}
	
	private static string _getProductsIdAndPrice()
	{
		return null;
	}
  
  	private static void _restoreCompletedTransactions()
	{
	}
	
	private static bool _composeMail(int lvl, int homeScore, int multiplayerScore, string url_game, string records = "")
    {		
		string subject = "My JetBee records";

		// The optional records text is inserted inside the bold block, right after the multiplayer
		// score.
		string body = "<table width=\"200\" border=\"0\" style=\"color:#613F1A;\">" +
		              "<tr>" +
					  "<td width=\"46\" style=\"text-align: left\"><p>&nbsp;</p></td>" +
					  "<td width=\"590\" style=\"text-align: left; font-size: 14px;\"><p>Look at my records in JetBee! </p>" +
					  "<p><strong>-Jet-B Lvl " + lvl + ".<br />" + 
					  "-Home Sweet Home score: " + homeScore + ".<br />" +
					  "-On-line Multiplayer score: " + multiplayerScore + "." + records + "</strong></p></td>" +
					  "</tr>" +
					  "<tr><td colspan=\"2\"><a href=\"" + url_game  + "\">" + url_game  + "</a></td></tr>" +
					  "<tr><td colspan=\"2\"><p>&#64;2014 Example Studio. All rights reserved.<br />" +
					  "All other trademarks are the property of their respective owners.<br />" +
					  "<a href=\"http://www.examplestudio.example/\">examplestudio.example </a></p></td></tr></table>";
		
		// Hands the subject and HTML body to the native object; the method returns true without
		// checking what the native side did.
		store_china.Call("_MailCompose", subject, body);
		
		return true;
    }
    
    /// <summary>
    /// Set only by MailSent.
    /// </summary>
    public static bool mail_sended = false;
	
	private static bool _composeMailWithImage(string asunto, string texto, byte[] image, int image_size, string url_game)
    {
		return false;
    }
    
    public static bool ComposeMail(int lvl, int homeScore, int multiplayerScore, string url_game)
    {
		return _composeMail(  lvl,  homeScore,  multiplayerScore, url_game);
    }
    
    // The records mail of the newer menus: the mail's body holds the level, home and multiplayer scores, then the classic map and endless records
    public static bool ComposeMail(int lvl, int homeScore, int multiplayerScore, string url_game, bool allUnlocked, int endlessBest, int endlessBestNormal, int endlessBestHard)
    {
		// With allUnlocked true and endless scores 500, 300 and 500, this appends "<br />-Classic
		// map: all unlocked.<br />-Endless best score: 500 (normal 300, hard 500).".
		return _composeMail(  lvl,  homeScore,  multiplayerScore, url_game, "<br />-Classic map: " + (allUnlocked ? "all unlocked" : "not all unlocked") + ".<br />-Endless best score: " + endlessBest + " (normal " + endlessBestNormal + ", hard " + endlessBestHard + ").");
    }
    
    public static bool ComposeMailWithImage(string asunto, string texto, byte[] image, int image_size, string url_game)
    {
		return _composeMailWithImage( asunto, texto, image, image_size, url_game);
    }
    
    public static void MailSent()
	{
		// Logs the event before setting the flag that callers read.
		FlurryUnityPlugin.LogEvent("Mail sent with records");
		mail_sended = true;
	}
    
    
    //CALLED FROM NATIVE CODE
    
    public void completeTransactionExtern(string mensag)
    {
    	// The message text is ignored; any call counts as success.
    	completeTransaction();
    }

    public void failedTransactionExtern(string mensag)
    {
    	// Passes 0, so the failure notice flag stays false and the store state is left as it was.
    	failedTransaction(0);
    }
    
    public void CompleteMail(string mensag)
    {
    }
    
    
    public void CancelMail(string mensag)
    {
    }
}
