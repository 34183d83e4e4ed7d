/*
 * Thins out a level's pickups. itemsImportantes gathers the objects tagged Moneda, Corazon and
 * Pinat under "Zonas" and may swap one Moneda or Corazon for a bee letter. It then keeps a random
 * set of cantidadMonedas, cantidadCorazones and cantidadPinatas of them and destroys the rest.
 * Nothing happens if no "Zonas" object exists.
 */
using UnityEngine; using System.Collections;




using Boo.Lang;

using UnityScript.Lang;


[System.Serializable]
public class ItemsImportantes : MonoBehaviour
{
    public int cantidadMonedas = 0;
    public int cantidadCorazones = 0;
    public int cantidadPinatas = 0;
    /// <summary>
    /// Chance per call of trying to place a bee letter.
    /// </summary>
    private float probOfBeeLetter = 0.4f;

    /// <summary>
    /// Indexes drawn to survive, one list per kind, sorted before the culling pass.
    /// </summary>
    private UnityScript.Lang.Array monedasSacadas;
    private UnityScript.Lang.Array corazonesSacados;
    private UnityScript.Lang.Array pinatasSacadas;

    //Search in all transform elements
    private void GetChildGameObjectsWithTag(GameObject theParent, string _tag, UnityScript.Lang.Array found)
    {
        // Walks the whole hierarchy depth first. A match whose direct parent is named "pool_obj"
        // is skipped, but its children are still searched.
        foreach (Transform child in theParent.transform)
        {
            if (child.gameObject.CompareTag(_tag) && child.parent.name != "pool_obj")
            {
                found.Add(child.gameObject);
            }
            GetChildGameObjectsWithTag(child.gameObject, _tag, found);
        }
    }

    public virtual void itemsImportantes()
    {
        LocalInfo info = FindObjectOfType(typeof(LocalInfo)) as LocalInfo;

        // With charm_coinsx5 the kept coin count is multiplied by 6.
        int cantidad_monedas = cantidadMonedas * (!info.usuario.charm_coinsx5 ? 1 : 6);
        GameObject[] monedas;
        GameObject[] corazones;
        GameObject[] pinias;
        int i;
        int j;
        int x;
        GameObject zonas = GameObject.Find("Zonas");
        if (!zonas)
            return;

        // One scratch array is reused for all three searches and cleared between them.
        UnityScript.Lang.Array tmpArray = new UnityScript.Lang.Array();
        GetChildGameObjectsWithTag(zonas, "Moneda", tmpArray);
        monedas = tmpArray.ToBuiltin(typeof(GameObject)) as GameObject[];
        tmpArray.Clear();

        GetChildGameObjectsWithTag(zonas, "Corazon", tmpArray);
        corazones = tmpArray.ToBuiltin(typeof(GameObject)) as GameObject[];
        tmpArray.Clear();

        GetChildGameObjectsWithTag(zonas, "Pinat", tmpArray);
        pinias = tmpArray.ToBuiltin(typeof(GameObject)) as GameObject[];

        //to generate bee letter
        GameObject potential_object = null;

        // A bee letter is tried only when the feature is accessible, the user lacks at least one
        // letter, the 40% roll passes, and today's date is later than the last pick's date.
        if (info.EsAccesible("bee of the week", false) && !info.usuario.HasAllBeeLetters() && UnityEngine.Random.value <= probOfBeeLetter)
        {
            if (System.DateTime.Now.Date > info.usuario.bee_letter_last_pick.Date)
            {
                // Picks coin or heart 50/50 when both exist, otherwise from whichever kind exists.
                if (monedas.Length > 0 && corazones.Length > 0)
                {
                    if (UnityEngine.Random.value <= 0.5f)
                        potential_object = corazones[UnityEngine.Random.Range(0, corazones.Length)];
                    else
                        potential_object = monedas[UnityEngine.Random.Range(0, monedas.Length)];
                }
                else
                {
                    if (monedas.Length > 0)
                        potential_object = monedas[UnityEngine.Random.Range(0, monedas.Length)];
                    else
                        if (corazones.Length > 0)
                        potential_object = corazones[UnityEngine.Random.Range(0, corazones.Length)];
                }

                if (potential_object)
                {
                    //Delete replaced item
                    for (i = 0; i < monedas.Length; i++)
                        if (monedas[i] == potential_object)
                            Destroy(monedas[i]);
                    for (i = 0; i < corazones.Length; i++)
                        if (corazones[i] == potential_object)
                            Destroy(corazones[i]);

                    // The replaced object is destroyed, and a BeeLetter prefab loaded from
                    // Resources is spawned at its position.
                    GameObject potential_letter = MonoBehaviour.Instantiate(Resources.Load("PowerUps/BeeLetter"), potential_object.transform.position, Quaternion.identity) as GameObject; //Spawn a bee letter
                    // Item compares against this exact name, so the "(Clone)" suffix that
                    // Instantiate adds has to be removed.
                    potential_letter.name = "BeeLetter"; //Fix the object name
                }
            }
        }

        //---

        if (cantidad_monedas > monedas.Length)
            cantidad_monedas = monedas.Length;
        // Counts are capped at what exists, and these fields stay lowered afterwards. The unique
        // draw below needs the cap, because it could never find a fresh index once all are taken.
        if (cantidadCorazones > corazones.Length)
            cantidadCorazones = corazones.Length;
        if (cantidadPinatas > pinias.Length)
            cantidadPinatas = pinias.Length;
        //Declara arreglos con el tamaño maximo
        monedasSacadas = new UnityScript.Lang.Array();
        monedasSacadas.length = cantidad_monedas;
        corazonesSacados = new UnityScript.Lang.Array();
        corazonesSacados.length = cantidadCorazones;
        pinatasSacadas = new UnityScript.Lang.Array();
        pinatasSacadas.length = cantidadPinatas;
        //Inicializa a -1
        for (i = 0; i < cantidad_monedas; i++)
            monedasSacadas[i] = -1;
        // Slots start at -1, which no real index equals, so unfilled slots never cause a clash.
        for (i = 0; i < cantidadCorazones; i++)
            corazonesSacados[i] = -1;
        for (i = 0; i < cantidadPinatas; i++)
            pinatasSacadas[i] = -1;

        //Calcula indices aleatorios no repetidos
        for (i = 0; i < cantidad_monedas; i++)
        {
            x = UnityEngine.Random.Range(0, monedas.Length);
            // Scans every slot for x. A clash sets j to -1, so the scan restarts at 0 with a new
            // x; it ends only when x matches nothing already drawn.
            for (j = 0; j < cantidad_monedas; j++)
                if (object.Equals(monedasSacadas[j], x))
                {
                    j = -1;
                    x = UnityEngine.Random.Range(0, monedas.Length);
                }
            monedasSacadas[i] = x;
        }
        for (i = 0; i < cantidadCorazones; i++)
        {
            x = UnityEngine.Random.Range(0, corazones.Length);
            for (j = 0; j < cantidadCorazones; j++)
                if (object.Equals(corazonesSacados[j], x))
                {
                    j = -1;
                    x = UnityEngine.Random.Range(0, corazones.Length);
                }
            corazonesSacados[i] = x;
        }
        for (i = 0; i < cantidadPinatas; i++)
        {
            x = UnityEngine.Random.Range(0, pinias.Length);
            for (j = 0; j < cantidadPinatas; j++)
                if (object.Equals(pinatasSacadas[j], x))
                {
                    j = -1;
                    x = UnityEngine.Random.Range(0, pinias.Length);
                }
            pinatasSacadas[i] = x;
        }

        //ordena
        monedasSacadas.Sort();
        // Walks the objects in order, with j pointing at the next index in the sorted list: a
        // match is kept and advances j, and everything else is destroyed. Example: with 5 coins
        // and 2 kept, drawing {3, 1} sorts to [1, 3], so 1 and 3 survive while 0, 2 and 4 are
        // destroyed.
        j = 0;
        for (i = 0; i < monedas.Length; i++)
            if (monedasSacadas.Count > j)
                if (object.Equals(monedasSacadas[j], i))
                    j++;
                else
                    Destroy(monedas[i]);
            else
                Destroy(monedas[i]);
        corazonesSacados.Sort();
        j = 0;
        for (i = 0; i < corazones.Length; i++)
            if (corazonesSacados.Count > j)
                if (object.Equals(corazonesSacados[j], i))
                    j++;
                else
                    Destroy(corazones[i]);
            else
                Destroy(corazones[i]);
        pinatasSacadas.Sort();
        j = 0;
        for (i = 0; i < pinias.Length; i++)
            if (pinatasSacadas.Count > j)
                if (object.Equals(pinatasSacadas[j], i))
                    j++;
                else
                    Destroy(pinias[i]);
            else
                Destroy(pinias[i]);
    }
}
