/*
 * Slides a heart counter in from the right edge of the screen, drawn as "current/maximum" with
 * digit textures. Update restarts showtime_left whenever the Player's heart count changes. OnGUI
 * moves lateral_disp toward the panel width while that timer runs and back to zero after it ends.
 * It also reads the "Contador Monedas" timer to step this panel down, so the two panels do not
 * overlap. OnGUI relies on objects named "Player", "LocalInfo" and "Contador Monedas" existing.
 */
using UnityEngine;
using System;
[Serializable]
 public class ContadorCorazones : MonoBehaviour
{
    private Player player;
    public Texture2D fondo;
    private Animacion anim_icon;
    public Texture2D[] digitos;
    private int cur_corazones;
    private bool desplegar;
    /// <summary>
    /// Seconds the panel stays out; ContadorMonedas reads this to decide which panel steps down.
    /// </summary>
    public float showtime_left;
    public float showtime_duration;
    private float lateral_disp;
    private float vertical_disp;
    /// <summary>
    /// Toggled by OverrideShow; while set, Update keeps the timer at showtime_duration.
    /// </summary>
    public bool bAlwaysShow;
	 
	 public ContadorCorazones(){
	 showtime_duration=5.0f;
	 }

	  
	  public virtual void  Start()
	  {
		GameObject miplayer= GameObject.Find("Player");
	    if (miplayer)
	      player = (Player) miplayer.GetComponent(typeof(Player));
	  
	    anim_icon = (Animacion) GetComponent("Animacion");
	  }
	  
	  public virtual void  OnGUI()
	  {
	    
	    if (GetComponent("PositionUI") as PositionUI)
	    {
	      LocalInfo local = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");
	      
	      Rect pos = new Rect();
	      pos = (GetComponent("PositionUI") as PositionUI).GetCurrentPixelInset();
	      
	      // Steps down by its height + 4 at 60 px/s only while the coin panel shows with strictly
	      // less time left. The coin panel uses <=, so on a tie only the coin panel moves.
	      if (((GameObject.Find("Contador Monedas").GetComponent("ContadorMonedas") as ContadorMonedas).showtime_left > 0) && ((GameObject.Find("Contador Monedas").GetComponent("ContadorMonedas") as ContadorMonedas).showtime_left < showtime_left))
			    vertical_disp = Mathf.MoveTowards(vertical_disp, pos.height + 4, Time.deltaTime * 60);
	      else
	        vertical_disp = Mathf.MoveTowards(vertical_disp, 0, Time.deltaTime * 60);
	      
	      // Converts the bottom-origin inset to GUI top-origin: a screen height of 640, y of 580
	      // and height of 40 give y = 20.
	      pos.y = Screen.height - pos.y - pos.height + vertical_disp;

	      float offset = 0.51111114f * pos.height;

			//0.71:0.6
			float anchoN = (pos.height*0.6f);
			float largoN = anchoN*0.71f;
	      	float espaciadoS = 0;
	     	// Digit count for both numbers: 3/10 gives 1 + 2 = 3.
	     	int digits = NumOfDigits(cur_corazones) + NumOfDigits(local.usuario.maxHearts);
	     	// Width is the left cap, all digits, the separator (largoN/1.4) and the square icon of
	     	// side pos.height.
	     	pos.width = offset + largoN * digits + espaciadoS * (digits + 1) +largoN/1.4f+ pos.height;
	      
	      // Slides at 250 px/s toward full width while shown and back to zero after the timer
	      // ends.
	      if (showtime_left <= 0 && lateral_disp > 0)
	        lateral_disp = Mathf.MoveTowards(lateral_disp, 0, Time.deltaTime * 250);
	      else if (showtime_left > 0 && lateral_disp < pos.width)
	        lateral_disp = Mathf.MoveTowards(lateral_disp, pos.width, Time.deltaTime * 250);

	      // Fully hidden, so nothing is drawn.
	      if (lateral_disp == 0)return;
	      pos.x = Screen.width - lateral_disp;

	      Rect texWindow = pos;
	      Rect rect = new Rect(0, 0, 0.9f, 1);
	      texWindow.width -= offset;
	      texWindow.x += offset;
	      // The body uses the left 90% of fondo.
	      GUI.DrawTextureWithTexCoords(texWindow, fondo, rect);

	      texWindow = pos;
	      texWindow.width = offset;
	      // A negative width runs u from 1 back to 0.9, mirroring the last 10% of fondo as the
	      // left cap.
	      rect = new Rect(1, 0, -0.1f, 1);
	      GUI.DrawTextureWithTexCoords(texWindow, fondo, rect);

	      Rect icon = new Rect();
	      
	      texWindow = pos;
	      texWindow.x = texWindow.x + offset * 0.25f;
	      icon = new Rect(texWindow.x, texWindow.y, texWindow.height, texWindow.height);
	      GUI.DrawTexture(icon, anim_icon.imagenes[anim_icon.imagenActual]);

	      short i=0;
	      int num = cur_corazones;
	      digits = NumOfDigits(num);
	      
	      texWindow.width = largoN * digits+  espaciadoS * digits;
	      texWindow.y = texWindow.y + 0.2f * texWindow.height;
	      texWindow.height = texWindow.height * 0.6f; 
	      texWindow.x = texWindow.x + (espaciadoS + texWindow.height);
	      
	      // Draw score
	      	for (i = 0; i < (short) (digits); i++)
			{
				// Digits are laid out right to left. For 12, i=0 draws 2 at slot 2 and i=1 draws 1
				// at slot 1.
				icon=new Rect(texWindow.x+((digits-i)*(largoN +espaciadoS)),texWindow.y,largoN,anchoN);
				GUI.DrawTexture(icon, digitos[num % 10]);  
				  // Multiplying by 0.1f and casting drops the last digit: 12 becomes 1.
				  num = (int)((num) * 0.1f);
			}
			// Draw separator
	      texWindow.x = texWindow.x + (digits + 1) * largoN ;
	      texWindow.width = largoN/1.4f;
			icon=new Rect(texWindow.x+espaciadoS,texWindow.y,largoN/1.4f-espaciadoS,anchoN);
	      GUI.DrawTexture(texWindow, digitos[10]);
	      // Draw total
	      num = local.usuario.maxHearts;
	      digits = NumOfDigits(num);
	      

	      
	      // Steps back by largoN - largoN/1.4, because the digit loop starts one slot to the
	      // right.
	      texWindow.x = texWindow.x + (largoN/1.4f-largoN) ;
	      texWindow.width = largoN;
	      for (i = 0; i < (short) (digits); i++)
	      {
				icon=new Rect(texWindow.x+((digits-i)*(largoN +espaciadoS)),texWindow.y,largoN,anchoN);
				GUI.DrawTexture(icon, digitos[num % 10]);  
		        
		        num = (int)(num * 0.1f);
	      }
		}
	  }
	  
	  public virtual void  Update()
	  {
	  
	    // Adding deltaTime first cancels the decrement below.
	    if (bAlwaysShow) showtime_left += Time.deltaTime;
	    if (showtime_left > 0) showtime_left -= Time.deltaTime;
	    
	    if (player.GetCorazones() != cur_corazones || bAlwaysShow)
	    {
	      cur_corazones = player.GetCorazones();
	      showtime_left = showtime_duration;
	    }
	  
	  }
	  
	  public virtual int NumOfDigits(int num)
		{
			int digits=0;
			
			// Counts the powers of ten that are ≤ num: 100 passes 1, 10 and 100, giving 3. Zero or
			// negative input yields 1.
			for(int i=1;i<=num;i=i*10)
				digits++;
			return (digits==0?1:digits);
		}
	  
	  public virtual void  OverrideShow()
	  {
	    bAlwaysShow = !bAlwaysShow;
	  }
}
