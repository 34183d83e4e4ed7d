/*
 * Drives a web projectile. Start reads the object's name to pick one of three lanes, tilts the
 * left and right webs, and sets a target far above the web and out to the side. Update then slides
 * the web toward that target each frame. The web is destroyed when it reaches the target or moves
 * more than 5.5 units from x = 0. It is also destroyed when its trigger touches a player, rival,
 * enemy or Player-tagged object not named by its Creador component. Hits on players and rivals go
 * through their PowerUpManager, which either pops a bubble, ignores an invincible target or
 * applies the web.
 */
using System;
using UnityEngine;
[Serializable]
public class PowerUpTela : MonoBehaviour
{
    /// <summary>
    /// Distance moved per second along the path; 8 by default.
    /// </summary>
    public float shoot_speed;
    public Vector3 puntoFinal;
    private LocalInfo info;

    public PowerUpTela() : base()
    {
        shoot_speed = 8;
    }

    public virtual void Start()
    {
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
        string tela = gameObject.name;
        if (tela == "TelaPlayerIzquierda" || tela == "TelaRivalIzquierda")
        {
            int angle = 20;
            Quaternion rotation = transform.rotation;
            Vector3 euler = rotation.eulerAngles;
            euler.z = angle;
            rotation.eulerAngles = euler;
            transform.rotation = rotation;
            // Aims 100 units above the spawn height and 45 to the left; names that match no branch
            // keep whatever puntoFinal was serialized.
            puntoFinal = new Vector3(-45, transform.position.y + 100f, -0.5f);
        }
        else if (tela == "TelaPlayerCentral" || tela == "TelaRivalCentral")
        {
            puntoFinal = new Vector3(0, transform.position.y + 100f, -0.5f);
        }
        else if (tela == "TelaPlayerDerecha" || tela == "TelaRivalDerecha")
        {
            int angle = 340;
            Quaternion rotation = transform.rotation;
            Vector3 euler = rotation.eulerAngles;
            euler.z = angle;
            rotation.eulerAngles = euler;
            transform.rotation = rotation;
            puntoFinal = new Vector3(45, transform.position.y + 100f, -0.5f);
        }
    }

    public virtual void Update()
    {
        // At 8 units per second the left web spends about 45/110 of its travel going sideways,
        // roughly 3.3 units of x per second. Starting from x = 0 it passes -5.5 after about 1.7 s,
        // long before the target. The central web heads to x = 0 and is destroyed only on arrival.
        transform.position = Vector3.MoveTowards(transform.position, puntoFinal, Time.deltaTime * shoot_speed);
        if (transform.position != puntoFinal)
        {
            if (!(transform.position.x > 5.5f))
            {
                if (transform.position.x >= -5.5f)
                {
                    return;
                }
            }
        }
        UnityEngine.Object.Destroy(gameObject);
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // Name of the shooter, or empty when there is no Creador component; colliders with that
        // name are skipped, so a web never hits whoever fired it.
        string creador = !GetComponent("Creador") ? string.Empty : ((Creador)GetComponent("Creador")).ObtenerNombre();
        if (other.gameObject.name != creador)
        {
            if (other.gameObject.name == "Player" || other.gameObject.CompareTag("Rival"))
            {
                Vector3 direction = other.transform.position - transform.position;
                direction.Normalize();
                PowerUpManager manager = (PowerUpManager)other.gameObject.GetComponent("PowerUpManager");
                if (manager.HasBubble())
                {
                    StartCoroutine(manager.DeactivateBubble());
                }
                else if (!manager.IsInvencible())
                {
                    if (creador == "Player" && other.gameObject.CompareTag("Rival"))
                    {
                        Player player = (Player)UnityEngine.Object.FindObjectOfType(typeof(Player));
                        if (player)
                        {
                            player.PlaySound(player.object_sounds[28], player.transform);
                        }
                    }
                    // The push direction is the unit vector from the web to the target; the last
                    // argument tells whether the Player fired it.
                    manager.AddImpact(direction * 1f, gameObject, creador == "Player");
                    manager.ActivateSpiderweb();
                    if (other.gameObject.CompareTag("Rival") && creador == "Player" && info.mision_actual != null && info.mision_actual.mission_objective == MissionObjectivesEnum.telarana_en_rival)
                    {
                        info.ObjetivoMisionConseguido();
                    }
                }
                // Runs for every player or rival hit, so a bubble or invincibility still uses up
                // the web.
                UnityEngine.Object.Destroy(gameObject);
            }
            else if (other.gameObject.CompareTag("Enemigo"))
            {
                EnemyDeath enemyDeath = (EnemyDeath)other.gameObject.GetComponent(typeof(EnemyDeath));
                if (other.name == "BigBee")
                {
                    // BigBee dies only to the Player's webs; rival webs leave it alive but are
                    // still destroyed.
                    if (gameObject.name == "TelaPlayerIzquierda" || gameObject.name == "TelaPlayerCentral" || gameObject.name == "TelaPlayerDerecha")
                    {
                        enemyDeath.Muerte(true);
                    }
                }
                else if (enemyDeath)
                {
                    enemyDeath.Muerte(false);
                }
                UnityEngine.Object.Destroy(gameObject);
            }
            else if (other.gameObject.CompareTag("Player"))
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }
}
