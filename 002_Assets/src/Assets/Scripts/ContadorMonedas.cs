/*
 * Slides a single-number coin counter in from the right edge of the screen, drawn with digit
 * textures. Update restarts showtime_left when the Player's coin count changes. OnGUI moves
 * lateral_disp toward the panel width while the timer runs and back to zero afterwards. It steps
 * the panel down while the "Contador Corazones" panel is showing with no more time left than this
 * one.
 */
using UnityEngine;
using System;
[Serializable]
 public class ContadorMonedas : MonoBehaviour
 {
    private Player player;
    public Texture2D fondo;
    private Animacion anim_icon;
    public Texture2D[] digitos;
    private int cur_monedas;
    private bool desplegar;
    /// <summary>
    /// Also read by ContadorCorazones for its own stacking decision.
    /// </summary>
    public float showtime_left;
    public float showtime_duration;
    private float lateral_disp;
    private float vertical_disp;

	public  ContadorMonedas(){
	showtime_duration=5.0f;
	}

	public virtual void  Start()
	{
		GameObject miplayer=GameObject.Find("Player");
    if (miplayer)
      player = (Player) miplayer.GetComponent(typeof(Player));
    
    anim_icon = (Animacion) GetComponent("Animacion");
	}

	 
	 
	 public virtual void  OnGUI()
	 {
	    
	    if (GetComponent("PositionUI") as PositionUI)
	    {
			// Snapshot of the count; the digit loop consumes it.
			int num = cur_monedas;
	      int digits = NumOfDigits(num);

	      Rect pos = new Rect();
	      pos = (GetComponent("PositionUI") as PositionUI).GetCurrentPixelInset();
	      
	      // Uses <=, so on equal timers this panel steps down by its height + 4 at 60 px/s and the
	      // heart panel stays.
	      if (((GameObject.Find("Contador Corazones").GetComponent("ContadorCorazones") as ContadorCorazones).showtime_left > 0) && ((GameObject.Find("Contador Corazones").GetComponent("ContadorCorazones") as ContadorCorazones).showtime_left <= showtime_left))
			    vertical_disp = Mathf.MoveTowards(vertical_disp, pos.height + 4, Time.deltaTime * 60);
	      else
	        vertical_disp = Mathf.MoveTowards(vertical_disp, 0, Time.deltaTime * 60);
	      
	      // Converts the bottom-origin inset to GUI top-origin coordinates, then adds the downward
	      // step.
	      pos.y = Screen.height - pos.y - pos.height + vertical_disp;

	      float offset = 0.51111114f * pos.height;

	      //0.71:0.6
	      float ancho = pos.height * 0.6f;
	      float largo = ancho*0.71f;
	      float espaciado = largo * 0.05f;
     	 	// With a height of 40, ancho is 24, largo is 17.04 and espaciado is 0.852. Two digits
     	 	// give 20.44 + 34.08 + 2.556 + 40 ≈ 97.1 px.
     	 	pos.width = offset + largo * digits + espaciado * (digits + 1) + pos.height;
	      
	      if (showtime_left <= 0 && lateral_disp > 0)
	        lateral_disp = Mathf.MoveTowards(lateral_disp, 0, Time.deltaTime * 250);
	      else if (showtime_left > 0 && lateral_disp < pos.width)
	        lateral_disp = Mathf.MoveTowards(lateral_disp, pos.width, Time.deltaTime * 250);

	      // Fully hidden, so drawing stops here.
	      if (lateral_disp == 0)return;
	      pos.x = Screen.width - lateral_disp;
	      
	      Rect texWindow = pos;

	      Rect rect = new Rect(0, 0, 0.9f, 1);
	      texWindow.width -= offset;
	      texWindow.x += offset;
	      GUI.DrawTextureWithTexCoords(texWindow, fondo, rect);
	      
	      
	      texWindow = pos;
	      texWindow.width = offset;
	      // The negative u width mirrors the last 10% of fondo as the left cap.
	      rect = new Rect(1, 0, -0.1f, 1);
	      GUI.DrawTextureWithTexCoords(texWindow, fondo, rect);

	      Rect icon = new Rect();
	      
	      texWindow = pos;
	      texWindow.x = texWindow.x + offset * 0.25f;
	      icon = new Rect(texWindow.x, texWindow.y, texWindow.height, texWindow.height);
	      GUI.DrawTexture(icon, anim_icon.imagenes[anim_icon.imagenActual]);

	      texWindow.width = largo * digits + espaciado * digits;
		
	      texWindow.y = texWindow.y + 0.2f * texWindow.height;
	      texWindow.height = texWindow.height * 0.6f; 
	      texWindow.x = texWindow.x + (espaciado + texWindow.height);
	      
	      // Draw score
	      
    	short i;
    	for (i = 0; i < (short) (digits); i++)
		{
			// Slot digits-i puts the least significant digit rightmost: 45 draws 5 at slot 2 and 4
			// at slot 1.
			icon=new Rect(texWindow.x+((digits-i)*(largo +espaciado)),texWindow.y,largo,ancho);
			GUI.DrawTexture(icon, digitos[num % 10]);  
			
			// Float multiply and cast act as integer division by 10.
			num = (int)(num * 0.1f);
		}
	  }
	 }
	 
	 public virtual int NumOfDigits(int num)
	{
		int digits=0;
		
		// Counts the powers of ten that are ≤ num, so 0 still reports one digit.
		for(int i=1;i<=num;i=i*10)
			digits++;
		return (digits==0?1:digits);
	}
	 
	 
	 public virtual void  Update()
	 {
	  
	    if (showtime_left > 0) showtime_left -= Time.deltaTime;
	    
	    // Any change restarts the full showtime_duration.
	    if (player.GetMonedas() != cur_monedas)
	    {
	      cur_monedas = player.GetMonedas();
	      showtime_left = showtime_duration;
	    }
	  
	 }
}
