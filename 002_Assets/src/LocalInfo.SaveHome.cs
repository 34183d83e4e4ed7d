/*
 * Turns in-memory home data into hand-built JSON strings and passes each one to setLocalInfo under
 * its own key: item positions, an item catalogue with collision shapes, categories, wall colours
 * and a floor list. Each method builds its text by chaining Boo runtime string additions. Each one
 * wraps its payload in an outer object holding a named inner object that ends with "Status":"OK",
 * followed by a sibling "end":"OK". Most float fields are formatted with the invariant culture.
 * The methods share no state besides the fields they read, so they can be called in any order. All
 * except localSaveMueblesPos skip writing when their source collection is null or empty.
 */
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public partial class LocalInfo : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Entries are cast to MueblePos when saved; each one supplies mueble, pos and piso for one
    /// object in the MueblesPos array.
    /// </summary>
    public ArrayList muebles_casa = new ArrayList();
    /// <summary>
    /// Maps a code, written out as "codigo", to a Pared whose up and down colours are saved by
    /// localSaveParedes.
    /// </summary>
    public Hashtable paredes = new Hashtable();
    /// <summary>
    /// Maps a code, written out as "codigo", to a Categoria; only its nombre and grupo are saved.
    /// </summary>
    public Hashtable muebles_categorias = new Hashtable();

    /// <summary>
    /// Writes every entry of muebles_casa, in list order, as one string under MueblesPos with the
    /// flag false. It has no empty check: with no entries it still writes nummue 0 and an empty
    /// muebles array.
    /// </summary>
    public virtual void localSaveMueblesPos()
    {
        string str = null;
        str = "{";
        str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "\"mueblesPos\":{");
        // nummue is the list count, which is also the loop bound, so it matches the number of
        // objects written.
        str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition("\"nummue\":", muebles_casa.Count));
        str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"muebles\":[");
        for (int i = 0; i < muebles_casa.Count; i++)
        {
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "{");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition("\"codmue\":", ((MueblePos)muebles_casa[i]).mueble));
            // Coordinates use InvariantCulture so a value like 1.5 is written with a dot whatever
            // the device locale; a comma separator would split the number into two JSON tokens.
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"posX\":", ((MueblePos)muebles_casa[i]).pos.x.ToString(CultureInfo.InvariantCulture)));
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"posY\":", ((MueblePos)muebles_casa[i]).pos.y.ToString(CultureInfo.InvariantCulture)));
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"posZ\":", ((MueblePos)muebles_casa[i]).pos.z.ToString(CultureInfo.InvariantCulture)));
            // codmue and piso are added without quotes, in their default string form.
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"piso\":", ((MueblePos)muebles_casa[i]).piso));
            // A comma follows every object but the last: with three entries, indices 0 and 1 end
            // with "}," and index 2 ends with "}".
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition("}", ((i != muebles_casa.Count - 1) ? "," : string.Empty)));
        }
        str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "]");
        str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"Status\":\"OK\"");
        // This brace closes mueblesPos, so Status sits inside it while end sits in the outer
        // object.
        str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
        str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"end\":\"OK\"");
        str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
        // The whole document is built in memory and saved in one call.
        this.setLocalInfo("MueblesPos", str, false);
    }

    /// <summary>
    /// Saves the mueblesDB values under Muebles in several chunks. Nothing is written when
    /// mueblesDB is null or empty.
    /// </summary>
    public virtual void localSaveMueblesDB()
    {
        string str = null;
        if ((null != mueblesDB) && (0 < mueblesDB.Count))
        {
            str = "{";
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "\"mueblesDB\":{");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition("\"nummue\":", mueblesDB.Count));
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"muebles\":[");
            int i = 0;
            // The header is saved first with the flag false; each object and then the closing tail
            // follow under the same key with true, so the complete JSON is the chunks taken in
            // call order. str is cleared after each save so every chunk holds only its own text.
            this.setLocalInfo("Muebles", str, false);
            str = string.Empty;
            Mueble mob;
            // Only the values are enumerated; keys are not saved, so codmue comes from each
            // object's own mueble field.
            IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(mueblesDB.Values);
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                // A value that is not already a Mueble is converted by the Boo runtime's Coerce
                // before the cast.
                if (!(current is Mueble)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Mueble));
                mob = (Mueble)current;
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "{");
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition("\"codmue\":", mob.mueble));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                // Text fields (nombre, tipo, premium, color, coleccion, imagen and both atlas
                // names) are wrapped in quotes exactly as stored, while precio, puntuacion,
                // categoria and the scale and size numbers are written bare.
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"nombre\":\"", mob.nombre), "\""));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"tipo\":\"", mob.tipo), "\""));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"precio\":", mob.precio.ToString(CultureInfo.InvariantCulture)));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"premium\":\"", mob.premium), "\""));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"puntuacion\":", mob.puntuacion));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"color\":\"", mob.color), "\""));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"categoria\":", mob.categoria));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"coleccion\":\"", mob.coleccion), "\""));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"imagen\":\"", mob.imagen), "\""));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"atlas\":\"", mob.atlas), "\""));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                // The atlas_inventario field is saved under the shorter key invatlas.
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"invatlas\":\"", mob.atlas_inventario), "\""));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                // Scale components are written as escX, escY and escZ, each in invariant culture
                // like posZ.
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"posZ\":", mob.posZ.ToString(CultureInfo.InvariantCulture)));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"escX\":", mob.scale.x.ToString(CultureInfo.InvariantCulture)));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"escY\":", mob.scale.y.ToString(CultureInfo.InvariantCulture)));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"escZ\":", mob.scale.z.ToString(CultureInfo.InvariantCulture)));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"tamano\":", mob.tamano));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                // numcol is written here and also bounds the colisiones loop, so the count in the
                // JSON equals the number of collision objects written. colisiones must hold at
                // least numcol entries; with numcol 0 the array stays empty.
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"numcol\":", mob.numcol));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"colisiones\":[");
                for (int j = 0; j < mob.numcol; j++)
                {
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "{");
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("\"tipo\":\"", mob.colisiones[j].tipo), "\""));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    // chkcol is stored as the string "S" when true and "N" when false, not as a
                    // JSON boolean.
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"chkcol\":\"", ((!mob.colisiones[j].chkcol) ? "N" : "S")), "\""));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"posX\":", mob.colisiones[j].pos.x.ToString(CultureInfo.InvariantCulture)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"posY\":", mob.colisiones[j].pos.y.ToString(CultureInfo.InvariantCulture)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"posZ\":", mob.colisiones[j].pos.z.ToString(CultureInfo.InvariantCulture)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"sizeX\":", mob.colisiones[j].size.x.ToString(CultureInfo.InvariantCulture)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"sizeY\":", mob.colisiones[j].size.y.ToString(CultureInfo.InvariantCulture)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"sizeZ\":", mob.colisiones[j].size.z.ToString(CultureInfo.InvariantCulture)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    // Every collision writes position, size, radius and height whatever its tipo,
                    // so unused values are saved as well.
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"radius\":", mob.colisiones[j].radius.ToString(CultureInfo.InvariantCulture)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"height\":", mob.colisiones[j].height.ToString(CultureInfo.InvariantCulture)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"direje\":", mob.colisiones[j].direje));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mob);
                    // The last collision closes with "}" and earlier ones with "},": numcol 2
                    // gives {...},{...}.
                    if (j == mob.numcol - 1) str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
                    else str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "},");
                }
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "]");
                // i counts the objects already written, so the comma test compares it with the
                // full count. For 3 objects, i becomes 1, 2, then 3, and only the third object
                // gets no comma.
                i++;
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition("}", ((i != mueblesDB.Count) ? "," : string.Empty)));
                // Each finished object is saved as its own chunk before the next one starts.
                this.setLocalInfo("Muebles", str, true);
                str = string.Empty;
            }
            // The tail closes the muebles array and both enclosing objects, and it is the last
            // chunk saved.
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "]");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"Status\":\"OK\"");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"end\":\"OK\"");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
            this.setLocalInfo("Muebles", str, true);
        }
    }

    /// <summary>
    /// Saves muebles_categorias under MueblesCat in one call, skipping the write when the table is
    /// null or empty.
    /// </summary>
    public virtual void localSaveCategorias()
    {
        if ((null != muebles_categorias) && (0 < muebles_categorias.Count))
        {
            string str = null;
            str = "{";
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "\"Categorias\":{");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "\"Categoria\":[");
            DictionaryEntry en;
            // Entries come out in the order the Hashtable enumerates them, which need not be
            // insertion order.
            IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(muebles_categorias);
            while (enumerator.MoveNext())
            {
                en = (DictionaryEntry)enumerator.Current;
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "{");
                // The table key becomes codigo without quotes; each value must be a Categoria or
                // the cast throws.
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition("\"codigo\":", en.Key));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"nombre\":\"", ((Categoria)en.Value).nombre), "\""));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"grupo\":", ((Categoria)en.Value).grupo));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                // Every entry ends in "},", and the trailing comma is trimmed after the loop.
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "},");
            }
            // Dropping the last character assumes at least one entry was written, which the Count
            // check ensures; with no entries it would cut the opening bracket instead.
            str = str.Substring(0, str.Length - 1);
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "]");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"Status\":\"OK\"");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"end\":\"OK\"");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
            this.setLocalInfo("MueblesCat", str, false);
        }
    }

    /// <summary>
    /// Saves paredes under MueblesPar with the same empty check, key-as-codigo layout and comma
    /// trimming as localSaveCategorias.
    /// </summary>
    public virtual void localSaveParedes()
    {
        if ((null != paredes) && (0 < paredes.Count))
        {
            string str = null;
            str = "{";
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "\"Paredes\":{");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "\"Pared\":[");
            DictionaryEntry en;
            IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(paredes);
            while (enumerator.MoveNext())
            {
                en = (DictionaryEntry)enumerator.Current;
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "{");
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition("\"codigo\":", en.Key));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                // Each colour channel is multiplied by 255 without rounding, so a channel of 1
                // writes 255 and 0.5 writes 127.5.
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"up_r\":", ((Pared)en.Value).up.r * 255));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"up_g\":", ((Pared)en.Value).up.g * 255));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"up_b\":", ((Pared)en.Value).up.b * 255));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                // The down colour follows the same scaling as up, giving six channel values per
                // wall.
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"down_r\":", ((Pared)en.Value).down.r * 255));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"down_g\":", ((Pared)en.Value).down.g * 255));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(",\"down_b\":", ((Pared)en.Value).down.b * 255));
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, en);
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "},");
            }
            str = str.Substring(0, str.Length - 1);
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "]");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"Status\":\"OK\"");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"end\":\"OK\"");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
            this.setLocalInfo("MueblesPar", str, false);
        }
    }

    /// <summary>
    /// Saves pisos under Casa, inside an array named paredes, only when the collection is non-null
    /// and non-empty.
    /// </summary>
    public virtual void localSaveCasa()
    {
        if (null != pisos && 0 < pisos.Count)
        {
            string str = null;
            str = "{";
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "\"casa\":{");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "\"paredes\":[");
            for (int i = 0; i < pisos.Count; i++)
            {
                // Each element is appended in its string form with no quotes or braces added, so
                // the array is valid JSON only if every element's text already is a JSON value.
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, pisos[i]);
                // A separator goes between elements and not after the last, so two elements give
                // a,b.
                if (i != pisos.Count - 1) str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",");
            }
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "]");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"Status\":\"OK\"");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, ",\"end\":\"OK\"");
            str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, "}");
            // Saved in one call with the flag false, like every writer here except the chunked
            // Muebles save.
            this.setLocalInfo("Casa", str, false);
        }
    }
}
