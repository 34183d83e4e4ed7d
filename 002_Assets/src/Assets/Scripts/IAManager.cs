/*
 * Drives the single-player rival bees. Once the race clock passes a cooldown, it visits each
 * active rival every frame, sometimes nudging its speed or trying to push the player, and on every
 * frame it applies a rubber band that holds rivals at a tuned distance past the screen edge. Start
 * gathers the IAEnemiga children and launches init, which caches LocalInfo and, once it exists,
 * the player. Update depends on both, and KeepDistances reads the difficulty from LocalInfo. When
 * a "multiplayerConnection" object exists, rivales stays unset and Update skips all AI work.
 */
using UnityEngine; using System.Collections;

using System.Collections.Generic;



using Boo.Lang;

using UnityScript.Lang;


[System.Serializable]
public class IAManager : MonoBehaviour
{
    /// <summary>
    /// Chance per frame that a rival gets both a speed adjustment and a push attempt in that frame;
    /// the rubber band in KeepDistances runs regardless of this roll.
    /// </summary>
    public float ia_freq = 0.25f;
    private RivalInfo[] rivales;
    private GameObject player = null;

    private Player playerScript = null;

    private LocalInfo info = null;

    /// <summary>
    /// Rubber-band tables are indexed by the race-place gap computed in KeepDistances. The plain
    /// tables apply when the rival is above the player, and the behind tables when it is level or
    /// below.
    /// </summary>
    public KeepDistanceInfo[] keep_distance_easy = new KeepDistanceInfo[7];

    public KeepDistanceInfo[] keep_distance_medium = new KeepDistanceInfo[7];

    public KeepDistanceInfo[] keep_distance_hard = new KeepDistanceInfo[7];

    public KeepDistanceInfo[] keep_distance_behind_easy = new KeepDistanceInfo[7];

    public KeepDistanceInfo[] keep_distance_behind_medium = new KeepDistanceInfo[7];

    public KeepDistanceInfo[] keep_distance_behind_hard = new KeepDistanceInfo[7];

    /// <summary>
    /// Table picked in KeepDistances for the current difficulty and side; it keeps its previous
    /// value if the difficulty is not 0, 1 or 2.
    /// </summary>
    private KeepDistanceInfo[] keep_distance_range;

    public bool keep_distance_active = true;

    private bool es_multiplayer = false;

    private Camara game_camera = null;

    /// <summary>
    /// Seconds of race time before any AI behaviour starts.
    /// </summary>
    public float ia_cooldown_time = 4.44f;

    /// <summary>
    /// Vertical gap beyond which AdjustSpeeds leaves a rival's speed alone; it is also the divisor
    /// in the lerp between the boost limits.
    /// </summary>
    public float speed_boost_distance = 20f;

    public float speed_boost_inc_random = 0.5f;

    public float speed_boost_dec_random = 0.1f;

    public virtual void Start()
    {
        if (GameObject.Find("multiplayerConnection"))
            es_multiplayer = true;
        if (!es_multiplayer)
        {
            // Holds up to seven rivals. Children without an IAEnemiga are skipped, so trailing
            // slots can stay null, which Update checks for.
            rivales = new RivalInfo[7];
            int counter = 0;

            foreach (Transform child in transform)
            {
                RivalInfo rivalito = new RivalInfo();
                rivalito.enemy = (child.gameObject.GetComponent("IAEnemiga")) as IAEnemiga;

                if (rivalito.enemy)
                {
                    rivales[counter] = rivalito;
                    counter++;
                }
            }

            StartCoroutine(init());
        }
    }

    private IEnumerator init()
    {
        info = (GameObject.Find("LocalInfo").GetComponent("LocalInfo")) as LocalInfo;
        while (!GameObject.Find("Player")) //Wait until the player gets created
            yield return null;

        player = GameObject.Find("Player");
        playerScript = (player.GetComponent("Player")) as Player;
    }

    public virtual void Update()
    {
        // The Camara component is looked up lazily, until it is found.
        if (!game_camera)
            game_camera = (Camara)Camera.main.GetComponent(typeof(Camara));

        if (!es_multiplayer && game_camera && game_camera.GetRaceTime() > ia_cooldown_time)
        {
            foreach (RivalInfo rival in rivales)
            {
                // Kinematic rivals and rivals that have reached the goal are left alone. The
                // player_offset below is positive when the rival is above the player.
                if (player && rival != null && rival.enemy && !rival.enemy.GetComponent<Rigidbody>().isKinematic && !rival.enemy.HasReachGoal())
                {
                    //The better the player (lower), the higher the probability of getting booster to the AI
                    float player_offset = rival.enemy.transform.position.y - player.transform.position.y;
                    int relative_pos = playerScript.bee_info.race_position - rival.enemy.bee_info.race_position; //Player at 1, rival at 2 -> relative_pos = 1 - 2 = -1 < 0 (Ahead player) ; Player at 3, Rival at 1 -> relative_pos = 3 - 1 = 2 > 0 (Behind player)

                    if (UnityEngine.Random.value < ia_freq)
                    {
                        AdjustSpeeds(rival.enemy, player, player_offset, relative_pos);

                        TryToPush(rival.enemy, player, player_offset, relative_pos);
                    }

                    // Runs every frame, unlike the random speed and push steps above.
                    KeepDistances(rival, player, player_offset, relative_pos);
                }
            }
        }
    }

    public virtual void KeepDistances(RivalInfo rival, GameObject player, float dist, int rel_pos) //Base rubber band
    {
        // While disabled, the rival's keep-distance flag is cleared every frame.
        if (keep_distance_active)
        {
            if (info.usuario.last_difficult_selected == 0) //Easy
                keep_distance_range = dist <= 0 ? keep_distance_behind_easy : keep_distance_easy;
            else if (info.usuario.last_difficult_selected == 1) //Medium
                keep_distance_range = dist <= 0 ? keep_distance_behind_medium : keep_distance_medium;
            else if (info.usuario.last_difficult_selected == 2) //Hard
                keep_distance_range = dist <= 0 ? keep_distance_behind_hard : keep_distance_hard;

            // Place gap adjusted by side. A rival directly ahead (player 2nd, rival 1st, dist > 0)
            // gives |1 - 1| = 0, and a rival directly behind (player 1st, rival 2nd, dist < 0)
            // gives |-1 + 1| = 0. Each extra place either way adds 1.
            float rel_pos_index = Mathf.Abs(rel_pos - Mathf.Sign(dist));
            if (rel_pos_index >= 0 && rel_pos_index < keep_distance_range.Length) //If there are no range settings for this relative position break here
            {
                // Distance from the player to the top edge of the orthographic view when the rival
                // is above, or to the bottom edge when it is below, so the table ranges are
                // measured beyond what is on screen.
                float screen_bottom = Mathf.Abs(Camera.main.transform.position.y + Mathf.Sign(dist) * Camera.main.orthographicSize - player.transform.position.y); //The actual distance between player and screen bottom/top

                // Example: a table range of (2, 5) with the top edge 6 units above the player
                // gives a band of 8 to 11 units.
                float min_dist = keep_distance_range[(int)rel_pos_index].distance_range.x + screen_bottom;
                float max_dist = keep_distance_range[(int)rel_pos_index].distance_range.y + screen_bottom;

                // The rival is above the player and past the band's near edge. The stored gap is
                // pulled into the band, and the gap is drifted and the rival moved to hold it only
                // while the rival climbs faster than the player.
                if (dist > min_dist)
                {
                    rival.current_keep_distance = Mathf.Clamp(rival.current_keep_distance, min_dist, max_dist);

                    if (player.rigidbody.velocity.y < rival.enemy.rigidbody.velocity.y) //Player is slower than AI
                    {
                        // The drift per second is random in [-inc_dist/2, inc_dist], so on average
                        // the gap slowly widens.
                        rival.current_keep_distance += Time.deltaTime * UnityEngine.Random.Range(-keep_distance_range[(int)rel_pos_index].inc_dist * 0.5f, keep_distance_range[(int)rel_pos_index].inc_dist);

                        float updated_offset = player.transform.position.y + rival.current_keep_distance;
                        Vector3 rival_pos = rival.enemy.transform.position;
                        rival_pos.y = updated_offset;
                        rival.enemy.transform.position = rival_pos;
                    }
                }
                else if (dist < -min_dist)
                {
                    // Mirror case for a rival below the player: while the rival is slower than the
                    // player, it is held at the player's height minus the gap.
                    rival.current_keep_distance = Mathf.Clamp(rival.current_keep_distance, min_dist, max_dist);

                    if (rival.enemy.rigidbody.velocity.y < player.rigidbody.velocity.y) //AI is slower than player
                    {
                        rival.current_keep_distance += Time.deltaTime * UnityEngine.Random.Range(-keep_distance_range[(int)rel_pos_index].inc_dist * 0.5f, keep_distance_range[(int)rel_pos_index].inc_dist);

                        float updated_offset = player.transform.position.y - rival.current_keep_distance;
                        Vector3 rival_pos = rival.enemy.transform.position;
                        rival_pos.y = updated_offset;
                        rival.enemy.transform.position = rival_pos;
                    }
                }
                else
                {
                    // Inside the band the rival moves freely. A zero gap is what tells IAEnemiga
                    // below that keep-distance is off.
                    rival.current_keep_distance = 0;
                }

                rival.enemy.SetKeepDistance(rival.current_keep_distance != 0);
            }
        }
        else
            rival.enemy.SetKeepDistance(false);
    }

    /// <summary>
    /// Only acts on a rival close to the player (within speed_boost_distance) that has AI params
    /// and passes the speed_boost_prob roll. A rival level or below uses the speed_boost_inc
    /// limits, and one above uses speed_boost_dec.
    /// </summary>
    public virtual void AdjustSpeeds(IAEnemiga enemy, GameObject player, float dist, int relative_pos)
    {
        if (!(Mathf.Abs(dist) >= speed_boost_distance))
        {
            //If there are no AI params, we don't want to boost this AI speeds
            if (enemy.GetCurrentAIParams() == null)
                return;

            if (!(UnityEngine.Random.value > enemy.GetCurrentAIParams().speed_boost_prob))
            {
                Vector2 limits = dist <= 0 ? enemy.GetCurrentAIParams().speed_boost_inc : enemy.GetCurrentAIParams().speed_boost_dec;

                //Where would we be between our speed limits
                //Then we modify it with an random influence
                float target = dist <= 0 ? speed_boost_inc_random : speed_boost_dec_random;
                // Lerped by gap over speed_boost_distance, plus a uniform jitter in [-target,
                // target], then clamped to the limits. Example: dist -10 with distance 20 and
                // limits (1, 3) gives 2 ± 0.5. The sign applied is Mathf.Sign(-relative_pos):
                // positive when the rival trails the player in places or ties with it (the sign of
                // 0 is 1), negative when it leads.
                float boost = Mathf.Lerp(limits.x, limits.y, Mathf.Abs(dist) / speed_boost_distance) + ((UnityEngine.Random.value * target * 2) - target);

                //Clamp it, so it never goes past our min and max values
                boost = Mathf.Clamp(boost, limits.x, limits.y);

                //Update Speed
                enemy.UpdateEmotionSpeedBoost(Mathf.Sign(-relative_pos) * boost);
            }
        }
    }

    /// <summary>
    /// Recomputes the rival's height over the player instead of using dist. It tries a push only
    /// when the rival is between 0.9 below and 4.5 above the player, with probability
    /// push_agressivity.
    /// </summary>
    public virtual void TryToPush(IAEnemiga enemy, GameObject player, float dist, int relative_pos)
    {
        float player_offset = enemy.transform.position.y - player.transform.position.y;
        if (player_offset > -0.9f && player_offset < 4.5f)
            if (enemy.GetCurrentAIParams() != null && !(UnityEngine.Random.value > enemy.GetCurrentAIParams().push_agressivity))
                enemy.TryToPush(player); //Push player
    }
}
