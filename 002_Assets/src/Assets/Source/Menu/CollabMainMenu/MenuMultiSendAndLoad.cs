/*
 * Button that sends one multiplayer request, chosen by accion, and then moves to the connecting
 * menu. OnEnable finds the shared objects and builds the request text, so room_code must be set
 * before enabling for join_room to use it. Clicking join_vip with under 100 coins opens a coin
 * offer popup instead. Accepting that offer runs a store purchase. The popup closes once the store
 * and any coin animation finish.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class MenuMultiSendAndLoad  : ButtonCallback{

	private Conexion multiplayer;
	private LocalInfo info;
	private MainMenu mainMenu;
	
	private string peticion;
	
	public PeticionesMenuMulti accion;
	public string room_code;

	public override void reproducirSonido () {
		info.ReproducirSonido(1);
	}

	public override void click(){
		if(accion == PeticionesMenuMulti.join_vip && info.usuario.coins < 100){

			NotificationPopup notification_market = ((UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup);
			notification_market.gameObject.name = "CoinOfferNotificationPopup";
			// The popup gets CloseCoinsOffer and AcceptMoreCoins as its callbacks and offers the
			// first shop item.
			StartCoroutine(notification_market.MakeBuyNotification(CloseCoinsOffer, AcceptMoreCoins, info.shop_item_list[0], null, 1));
			// Returning here means no request is sent for this click.
			return;
		}
		
		
		StartCoroutine( conectando() );
	}
	private IEnumerator conectando() {
		
		// Waits until any loading screen already showing is gone before opening a new one.
		while(info.loading_screen!=null){
			yield return null;
		}
		
		yield return StartCoroutine( info.loadingScreen("Blanco",string.Empty) );
		
		multiplayer.enviar(peticion);
		
		// Clears old player entries under the tournament menu's jugadores node, two levels up, if
		// that node exists.
		Transform obj_jugadores = transform.parent.parent.FindChild("mainmenu_modeTournament/jugadores");
		if(obj_jugadores){
			
			foreach(Transform child in obj_jugadores.transform){
				Destroy(child.gameObject);
			}
		}
		// Started on info, so this coroutine's lifetime follows that object rather than this
		// button.
		info.StartCoroutine(mainMenu.GoToMenu("MultiplayerConecting"));
		
	}
	public override void OnEnable () {
		
		info = GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)) as LocalInfo;
		multiplayer = GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion)) as Conexion;
		
		mainMenu = GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu)) as MainMenu;
		
		switch(accion){
			case PeticionesMenuMulti.join_open:
				peticion =  @"/MULTIPLAYER#OPEN";
			break;
			case PeticionesMenuMulti.join_vip:
				peticion =  @"/MULTIPLAYER#VIP";
			break;
			case PeticionesMenuMulti.search_friends:
				peticion =  @"/FRIEND#";
				// Builds the same colon-joined friend code list as the friends panel.
				for(int i=0; i<info.amigos.Count; i++){
					peticion += (info.amigos[i] as Amigo).codigo;
					
					if(i!=info.amigos.Count-1) peticion+=":";
				}
				break;
			case PeticionesMenuMulti.create_friend:
				peticion = @"/CREATE#FRIENDS";
				break;
			case PeticionesMenuMulti.join_room:
				peticion =  @"/JOIN#" + room_code;
				break;
		}	
	}

	public virtual void AcceptMoreCoins(){
		StartCoroutine(DoAcceptMoreCoins());
	}
	
	public virtual IEnumerator DoAcceptMoreCoins(){
		StoreKitUnity.purchaseProduct(info.shop_item_list[0].productStoreId, 1);
			
		// While the store is still waiting, the offer window is hidden and the info bar shows
		// progress.
		if(StoreKitUnity.WaitingForPurchase()){
			
			GameObject notification_market = GameObject.Find("CoinOfferNotificationPopup");
			LocalInfo.MutantSetActiveRecursively(notification_market.transform.FindChild("window").gameObject, false);
			((notification_market.GetComponent("NotificationPopup") as NotificationPopup)).ChangeInfoBar("Completing transaction...");
		}
		
		// Polls once per frame until the store is done and no coin animation is running.
		while(StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim()){
			yield return null;
		}
		
		if(StoreKitUnity.isOKTransaction()){
			info.SaveTransaction(info.shop_item_list[0]);
			FlurryUnityPlugin.LogEventWithParams("Buy in FleaMarket", info.shop_item_list[0].name, "Item");			
			
			
			MenuFleaMarket.StaticMakePurchase(info.shop_item_list[0]);
		}
				
		else if(!StoreKitUnity.isOKTransaction() && StoreKitUnity.ShowFailedTransaction()){
			NotificationPopup noInternet_popup = ((UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup);
			noInternet_popup.gameObject.name = "NotificationPopup";
			noInternet_popup.ChangeHeader("n_header_attention", 1);
			noInternet_popup.AddButton("m_btext_accept", delegate(){
				Destroy(GameObject.Find("NotificationPopup"));
			}, ButtonsColors.RedButton, false);
			noInternet_popup.ChangeImage("n_illust_sad");
			noInternet_popup.AddTextLine("The transaction failed.");
			noInternet_popup.AddTextLine("Try later.");
			noInternet_popup.RepositionNotification(false);
		}
	
		while(StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim()){
			yield return null;
		}
		
		// Runs after either outcome, so the offer popup is always removed at the end.
		CloseCoinsOffer();
	}
	
	public virtual void CloseCoinsOffer(){
		Destroy(GameObject.Find("CoinOfferNotificationPopup"));
	}
}
