/*
 * Makes a breakable block that reacts to a player or an enemy entering a trigger box around it,
 * using the upward (y) part of the entrant's last speed and its power-ups. Depending on these it
 * lets the entrant pass through, cracks the block, or breaks it. Breaking takes debris from a
 * static pool of 30 pieces that all blocks share; the pool is built by the first Start that finds
 * it missing and handed out in a ring. The solid child "Block" collider is made solid for the
 * entrant on trigger entry and ignored again on trigger exit.
 */
using System;
using UnityEngine;

[Serializable]
public class Bloque : MonoBehaviour
{
	public GameObject bloqueTrozo;

	/// <summary>
	/// Index 0 is the solid look and index 1 the cracked look.
	/// </summary>
	public Material[] materiales;

	public float solid_break_speed;

	public float solid_crack_speed;

	public float cracked_break_speed;

	public float break_slowdown_factor;

	private Collider block;

	private Player player;

	public bool bIsCracked;

	[NonSerialized]
	private static GameObject[] block_pieces;

	[NonSerialized]
	private static int last_block_piece;

	public Bloque()
	{
		solid_break_speed = 10f;
		solid_crack_speed = 5f;
		cracked_break_speed = 3f;
		break_slowdown_factor = 0.5f;
	}

	/// <summary>
	/// Destroys every pooled piece and resets the ring, so the next Start builds a fresh pool.
	/// </summary>
	public static void ClearPieces()
	{
		int i;
		if (block_pieces != null)
		{
			i = 0;
			GameObject[] array = block_pieces;
			int g = array.Length;
			for (; i < g; i++)
			{
				UnityEngine.Object.Destroy(array[i]);
			}
			block_pieces = null;
			last_block_piece = 0;
		}
	}

	public virtual void Start()
	{
		GameObject gameObject = GameObject.Find("Player");
		// Without a child named "Block", block stays null and the trigger, tag and material setup
		// is skipped.
		block = ((!base.transform.FindChild("Block")) ? null : base.transform.FindChild("Block").collider);
		if ((bool)block)
		{
			if (!base.collider)
			{
				base.gameObject.AddComponent("BoxCollider");
			}
			base.collider.isTrigger = true;
			((BoxCollider)base.collider).size = new Vector3(1.1f, 1.1f, 1f);
			base.gameObject.tag = "Bloque";
			block.tag = "Bloque";
			if (!bIsCracked)
			{
				base.renderer.material = materiales[0];
			}
			else
			{
				base.renderer.material = materiales[1];
			}
			if ((bool)gameObject)
			{
				Physics.IgnoreCollision(gameObject.collider, block);
			}
		}
		// This first value is replaced on each trigger entry by the entrant's own Player
		// component, which is null for enemies.
		player = (Player)gameObject.GetComponent(typeof(Player));
		Transform transform = Camera.mainCamera.transform;
		Transform transform2 = GameObject.Find("Zonas/pool_obj").transform;
		int num = 30;
		// The pool is only allocated when it is missing or smaller than 30, so later blocks reuse
		// it.
		if (block_pieces == null || block_pieces.Length < num)
		{
			last_block_piece = 0;
			block_pieces = new GameObject[num];
			for (int i = 0; i < num; i++)
			{
				block_pieces[i] = (GameObject)UnityEngine.Object.Instantiate(bloqueTrozo);
				LocalInfo.MutantSetActiveRecursively(block_pieces[i], value: false);
				block_pieces[i].transform.parent = transform2;
			}
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if ((bool)block && (bool)other.rigidbody)
		{
			Physics.IgnoreCollision(other, block);
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		float num = 0f;
		bool flag = false;
		PowerUpManager powerUpManager = (PowerUpManager)other.GetComponent(typeof(PowerUpManager));
		player = (Player)other.GetComponent(typeof(Player));
		IAEnemiga iAEnemiga = null;
		if ((bool)player)
		{
			num = player.GetLastSpeed().y;
		}
		else
		{
			iAEnemiga = (IAEnemiga)other.GetComponent(typeof(IAEnemiga));
			if ((bool)iAEnemiga)
			{
				num = iAEnemiga.GetLastSpeed().y;
			}
			flag = true;
		}
		if (!player && !iAEnemiga)
		{
			return;
		}
		Physics.IgnoreCollision(other, block, value: false);
		// Nothing happens unless the entrant is moving upward (y above 0). Example: a solid block
		// hit at 7 is cracked (above 5, not above 10), at 12 it breaks into 3 pieces, and a
		// cracked block hit at 4 breaks into 2 pieces.
		if (!(num <= 0f) && (bool)block && (bool)other.rigidbody)
		{
			if ((bool)powerUpManager && powerUpManager.HasGhost())
			{
				Physics.IgnoreCollision(other, block);
			}
			else if ((bool)powerUpManager && powerUpManager.IsInvencible())
			{
				Physics.IgnoreCollision(other, block);
				BreakBlock(4, iAEnemiga);
			}
			else if (!bIsCracked)
			{
				if (num > solid_break_speed)
				{
					Physics.IgnoreCollision(other, block);
					BreakBlock(3, iAEnemiga);
				}
				else if (num > solid_crack_speed || flag)
				{
					Physics.IgnoreCollision(other, block, value: false);
					bIsCracked = true;
					base.renderer.material = materiales[1];
				}
			}
			else if (num > cracked_break_speed || flag)
			{
				Physics.IgnoreCollision(other, block);
				BreakBlock(2, iAEnemiga);
			}
		}
	}

	public virtual void BreakBlock(int num_parts, IAEnemiga is_ia)
	{
		int i = 0;
		GameObject gameObject;
		for (; i < num_parts; i++)
		{
			// The ring index wraps at the pool length, so once 30 pieces are in use the oldest are
			// moved and reused.
			gameObject = block_pieces[last_block_piece];
			gameObject.transform.position = new Vector3(base.transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f), base.transform.position.y + UnityEngine.Random.Range(-0.5f, 0.5f), -1f);
			LocalInfo.MutantSetActiveRecursively(gameObject, value: true);
			gameObject.rigidbody.velocity = Vector3.zero;
			gameObject.rigidbody.angularVelocity = Vector3.zero;
			gameObject.rigidbody.AddForce(Vector3.up * 2f + Vector3.right * (UnityEngine.Random.value - 0.5f) * 1.55f, ForceMode.Impulse);
			gameObject.rigidbody.AddTorque(Vector3.forward * (UnityEngine.Random.value - 0.5f) * 1.55f, ForceMode.Impulse);
			last_block_piece++;
			if (last_block_piece >= block_pieces.Length)
			{
				last_block_piece = 0;
			}
		}
		if ((bool)player && !is_ia)
		{
			player.PlaySound(player.player_sounds[3], player.transform);
			// Cuts the player's upward speed by the slowdown factor, e.g. 12 × 0.5 = 6, and keeps
			// the other velocity axes.
			float y = player.GetLastSpeed().y * break_slowdown_factor;
			Vector3 vector = player.gameObject.rigidbody.velocity;
			vector.y = y;
			player.gameObject.rigidbody.velocity = vector;
		}
		else if ((bool)is_ia)
		{
			// Restores the enemy's last recorded velocity.
			is_ia.gameObject.rigidbody.velocity = is_ia.GetLastSpeed();
			if ((bool)player)
			{
				player.PlaySound(player.player_sounds[3], is_ia.transform);
			}
		}
		// The block object is destroyed after its debris is launched.
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
