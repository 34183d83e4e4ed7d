/*
 * Enumerations shared by the game's data classes and menus, all marked Serializable and holding no
 * logic; several are stored or combined as plain numbers, so their numeric values matter as much
 * as their names.
 */
using System;

[Serializable]
public enum BeeHitState{
	none,
	dizzy,
	land,
	block
}
[Serializable]
public enum BeeState{
	fly,fall,walk
}
[Serializable]
public enum Colores{
	Amarillo,
	Azul,
	Rojo,
	Verde
}
/// <summary>
/// Lila and Verde have the same numbers, 1 and 2, as in ColoresFlippersShort; only the member at
/// value 0 differs.
/// </summary>
[Serializable]
public enum ColoresFlippersLong{
	Azul = 0,
	Lila = 1,
	Verde = 2
}
[Serializable]
public enum ColoresFlippersShort{
	Rosa = 0,
	Lila = 1,
	Verde = 2
}
[Serializable]
public enum Direcciones{
	Derecha,Izquierda,Ambas
}


/// <summary>
/// Each value is a bit position: Usuario.SetVisited sets 1 &lt;&lt; value in first_visits, so
/// Vending is bit value 2 and BuyCharms is 4194304. Value 0 is unused, and new entries must stay at
/// 31 or below to keep distinct bits.
/// </summary>
[Serializable]
public enum FirstVisit{
	Vending = 1,
	Shop = 2,
	Cinema = 3,
	Multiplayer = 4,
	HomeMenu = 5,
	HomeHouse = 6,
	HomeRanking = 7,
	HomeDaily = 8,
	HomeChallenge = 9,
	TutoProfile = 10,
	TutoSweetHome = 11,
	FBFriends = 12,
	SocialShare = 13,
	MailViewGift = 14,
	VideoPromo = 15,
	InfiniteMode = 16,
	ReferalCodes = 17,
	gratsFacebook = 18,
	RememberFacebook = 19,
	Photo = 20,
	InviteFriends = 21,
	BuyCharms = 22
}

[Serializable]
public enum MarketType {
	NormalMarket         = 0,
	ExpressMarket        = 1,
	HomeMarket			 = 2
}

[Serializable]
public enum MenuCasa {
	menu,
	miCasa,
	ranking,
	puntDiaria,
	premios
}

/// <summary>
/// Numbered explicitly, with none as 0; MissionClass.mission_objective holds one of these.
/// </summary>
[Serializable]
public enum MissionObjectivesEnum {
	none = 0,
	mata_y_posicion = 1,
	muere_y_posicion = 2,
	puntos_y_posicion = 3,
	posicion_exacta = 4,
	powerups_y_posicion = 5,
	matar_a_devo = 6,
	matar_a_rocky = 7,
	matar_a_rojo = 8,
	morados_en_bonus = 9,
	rojos_en_bonus = 10,
	amarillos_en_bonus = 11,
	telarana_en_rival = 12,
	tiempo_meta = 13,
	rebote_bumper_y_posicion = 14
}

[Serializable]
public enum OrigenPost{
	EndOfRace,
	EndOfCup,
	DailyScore,
	CameraPhoto
}

[Serializable]
public enum PeticionesMenuMulti{
	join_open,
	join_vip,
	search_friends,
	create_friend,
	join_room
}
[Serializable]
public enum PremiosLevelUp{ 
	None,
	PowerUps,
	Corazones,
	Monedas
}

[Serializable]
public enum PropDir{
	E,
	NE,
	N,
	NW,
	W,
	SW,
	S,
	SE
}

[Serializable]
public enum RefCorner {
	bottom_left = 0,
	top_left = 1,
	bottom_right = 2,
	top_right = 3,
}


[Serializable]
public enum ShopItemCategories{
	Coin,
	Heart,
	PowerUp,
	Upgrade,
	Custom,
	Charm,
	Extra,
	Furniture
}

[Serializable]
public enum TiposMueble {
	Techo,
	Pared,
	Objeto,
	Suelo,
	Fondo
}

/// <summary>
/// Same members and numbers as TiposMueble, whose implicit values also run from 0 to 4.
/// </summary>
[Serializable]
public enum TiposDeMueble {
	Techo             = 0,
	Pared             = 1,
	Objeto            = 2,
	Suelo             = 3,
	Fondo             = 4
}

[Serializable]
public enum TiposPantallas {
	MenuPrincipal,
	MenuPrincipalVendingMachine,
	MenuPrincipalFleaMarket,
	MenuPrincipalFacebook,
	MenuPrincipalCinema,
	MenuPrincipalHowToPlay,
	MenuPrincipalProfile,
	GamePlay,
	MenuHome,
MenuHomeRanking,
MenuHomeDailyScore,
MenuHomeMyHome,
MenuHomeChallenge,
MenuHomeOtherHome,
	MenuSingleplayer,
MenuSingleplayerStartRace,
	MenuMultiplayer,
MenuMultiplayerOpen,
MenuMultiplayerVIP,
MenuMultiplayerStartRace,
HowToPlayInGame,
MenuMultiplayerFriendList,
MenuHomeNextGift,
MenuPrincipalPhoto
}
