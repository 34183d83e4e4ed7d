/*
 * Serialises the direct children of this object into one JSON string, stored in jSonString when
 * Start runs. Start walks the children and calls concatenar for each one. concatenar reads the
 * child's InfoMuebleExt, type, z position, scale and box or capsule collider children, then hands
 * them to ecrivirJsonMuebles, which writes the record by string concatenation. Records are joined
 * with commas inside an InsertarMuebles/Muebles array, and the text closes with a codidi field set
 * to EN.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class ImportarMueble : MonoBehaviour
{
    /// <summary>
    /// Start uses emptiness to tell whether the array opening is already written, so a non-empty
    /// value set in the inspector makes the first record follow it after a comma.
    /// </summary>
    public string jSonString = string.Empty;

    public virtual void Start()
    {
            {
                // Only direct children are visited, in hierarchy order.
                IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object) this.transform);
                while (enumerator.MoveNext())
                {
                    object current = enumerator.Current;
                    if (!(current is Transform))
                    {
                            {
                                current = RuntimeServices.Coerce(current, typeof(Transform));
                            }
                    }
                    Transform item = (Transform) current;
                    // The first child writes the wrapper prefix and array opening before its
                    // record; each later child adds a comma separator first.
                    if (this.jSonString == string.Empty)
                    {
                        this.jSonString = "{\"InsertarMuebles\":{\"Muebles\":[" + this.concatenar(item.gameObject);
                            {
                                UnityRuntimeServices.Update(enumerator, item);
                            }
                    }
                    else
                    {
                        this.jSonString = this.jSonString + "," + this.concatenar(item.gameObject);
                            {
                                UnityRuntimeServices.Update(enumerator, item);
                            }
                    }
                }
            }
        // With two children the result is {"InsertarMuebles":{"Muebles":[r1,r2],"codidi":"EN"}};
        // with none the prefix is never written, so the string is only this closing text.
        this.jSonString = this.jSonString + "],\"codidi\":\"EN\"}}";
    }

    /// <summary>
    /// Builds one record for a child, which must carry an InfoMuebleExt; otherwise component is
    /// null and reading tipoDeMueble throws.
    /// </summary>
    public virtual string concatenar(GameObject objeto)
    {
        Mueble mueble = new Mueble();
        InfoMuebleExt component = objeto.GetComponent("InfoMuebleExt") as InfoMuebleExt;
        TiposDeMueble tipoDeMueble = component.tipoDeMueble;
        // Suelo maps to S, Techo to T, Objeto to O and Pared to P; any other value leaves
        // mueble.tipo as the new Mueble holds it.
        if (tipoDeMueble == TiposDeMueble.Suelo)
        {
            mueble.tipo = "S";
        }
        else
        {
            if (tipoDeMueble == TiposDeMueble.Techo)
            {
                mueble.tipo = "T";
            }
            else
            {
                if (tipoDeMueble == TiposDeMueble.Objeto)
                {
                    mueble.tipo = "O";
                }
                else
                {
                    if (tipoDeMueble == TiposDeMueble.Pared)
                    {
                        mueble.tipo = "P";
                    }
                }
            }
        }
        // Only the local z position and local scale are stored; x and y position are not written.
        mueble.posZ = objeto.transform.localPosition.z;
        mueble.scale = objeto.transform.localScale;
        UnityScript.Lang.Array colliders = new UnityScript.Lang.Array();
        int num = 0;
        // Colliders are looked for only on direct children of the item, matched by exact name.
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object) objeto.transform);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform))
            {
                    {
                        current = RuntimeServices.Coerce(current, typeof(Transform));
                    }
            }
            Transform transform = (Transform) current;
            Colision colision = new Colision();
            bool flag = false;
            // A box entry records whether the collider is solid (not a trigger), its center and
            // its size; that child must have a BoxCollider.
            if (transform.name == "MuebleColisionBox")
            {
                colision.tipo = "B";
                colision.chkcol = !((BoxCollider) transform.GetComponent(typeof(BoxCollider))).isTrigger;
                    {
                        UnityRuntimeServices.Update(enumerator, transform);
                    }
                colision.pos = ((BoxCollider) transform.GetComponent(typeof(BoxCollider))).center;
                    {
                        UnityRuntimeServices.Update(enumerator, transform);
                    }
                colision.size = ((BoxCollider) transform.GetComponent(typeof(BoxCollider))).size;
                    {
                        UnityRuntimeServices.Update(enumerator, transform);
                    }
                flag = true;
            }
            else
            {
                // A capsule entry records solidity, center, radius, height and the direction axis
                // index.
                if (transform.name == "MuebleColisionCapsule")
                {
                    colision.tipo = "C";
                    colision.chkcol = !((CapsuleCollider) transform.GetComponent(typeof(CapsuleCollider))).isTrigger;
                        {
                            UnityRuntimeServices.Update(enumerator, transform);
                        }
                    colision.pos = ((CapsuleCollider) transform.GetComponent(typeof(CapsuleCollider))).center;
                        {
                            UnityRuntimeServices.Update(enumerator, transform);
                        }
                    colision.radius = ((CapsuleCollider) transform.GetComponent(typeof(CapsuleCollider))).radius;
                        {
                            UnityRuntimeServices.Update(enumerator, transform);
                        }
                    colision.height = ((CapsuleCollider) transform.GetComponent(typeof(CapsuleCollider))).height;
                        {
                            UnityRuntimeServices.Update(enumerator, transform);
                        }
                    colision.direje = ((CapsuleCollider) transform.GetComponent(typeof(CapsuleCollider))).direction;
                        {
                            UnityRuntimeServices.Update(enumerator, transform);
                        }
                    flag = true;
                }
            }
            // Children with any other name are skipped, so num always equals the count pushed into
            // colliders.
            if (flag)
            {
                colliders.Push(colision);
                num++;
            }
        }
        // ecrivirJsonMuebles relies on numcol matching the collider list length to place the
        // commas between objects.
        mueble.numcol = num;
        return this.ecrivirJsonMuebles(mueble, colliders, component);
    }

    /// <summary>
    /// Every value except chkcol and direje is written as a quoted string, with numbers in their
    /// default string form.
    /// </summary>
    public virtual string ecrivirJsonMuebles(Mueble mueble, UnityScript.Lang.Array coliosnes, InfoMuebleExt infoMueble)
    {
        string item = string.Empty;
        item += "{";
        item = item + "\"nombre\":\"" + infoMueble.nombre + "\",";
        item = item + "\"tipo\":\"" + mueble.tipo + "\",";
        item = item + "\"img\":\"" + infoMueble.imagen + "\",";
        item = item + "\"posZ\":\"" + mueble.posZ + "\",";
        item = item + "\"excX\":\"" + mueble.scale.x + "\",";
        item = item + "\"excY\":\"" + mueble.scale.y + "\",";
        item = item + "\"excZ\":\"" + mueble.scale.z + "\",";
        item = item + "\"tammue\":\"" + infoMueble.tammue + "\",";
        item = item + "\"codmco\":\"" + infoMueble.coleccion + "\",";
        item = item + "\"codcat\":\"" + infoMueble.categoria + "\",";
        item = item + "\"codclr\":\"" + infoMueble.color + "\",";
        item = item + "\"precio\":\"" + infoMueble.precio + "\",";
        // Booleans become S or N.
        item = item + "\"premium\":\"" + ((!infoMueble.premium) ? "N" : "S") + "\",";
        item = item + "\"puntuacion\":\"" + infoMueble.puntuacion + "\",";
        // Each collision object lists every field whatever its type, so a box also carries radius,
        // height and direje, and a capsule carries size, each with whatever the Colision instance
        // holds unset.
        item += "\"colisiones\":[";
        int num = 0;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object) coliosnes);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Colision))
            {
                    {
                        current = RuntimeServices.Coerce(current, typeof(Colision));
                    }
            }
            Colision colision = (Colision) current;
            item += "{";
            item = item + "\"tipo\":\"" + colision.tipo + "\",";
            UnityRuntimeServices.Update(enumerator, colision);
            item += "\"chkcol\":";
            item += ((!colision.chkcol) ? "\"N\"" : "\"S\"");
            UnityRuntimeServices.Update(enumerator, colision);
            item += ",";
            item = item + "\"posX\":\"" + colision.pos.x + "\",";
            UnityRuntimeServices.Update(enumerator, colision);
            item = item + "\"posY\":\"" + colision.pos.y + "\",";
            UnityRuntimeServices.Update(enumerator, colision);
            item = item + "\"posZ\":\"" + colision.pos.z + "\",";
            UnityRuntimeServices.Update(enumerator, colision);
            item = item + "\"sizeX\":\"" + colision.size.x + "\",";
            UnityRuntimeServices.Update(enumerator, colision);
            item = item + "\"sizeY\":\"" + colision.size.y + "\",";
            UnityRuntimeServices.Update(enumerator, colision);
            item = item + "\"sizeZ\":\"" + colision.size.z + "\",";
            UnityRuntimeServices.Update(enumerator, colision);
            item = item + "\"radius\":\"" + colision.radius + "\",";
            UnityRuntimeServices.Update(enumerator, colision);
            item = item + "\"height\":\"" + colision.height + "\",";
            UnityRuntimeServices.Update(enumerator, colision);
            // direje is written as a bare number and is the last field of the object.
            item += "\"direje\":";
            item = item + colision.direje;
            UnityRuntimeServices.Update(enumerator, colision);
            num++;
            // Example: with numcol 2, the first object closes with "}," and the second with "}",
            // so the array has no trailing comma.
            if (num < mueble.numcol)
            {
                item += "},";
            }
            else
            {
                item += "}";
            }
        }
        // An item with no colliders yields "colisiones":[] before the record closes.
        item += "]";
        item += "}";
        return item;
    }

    public virtual void Main()
    {
    }
}
