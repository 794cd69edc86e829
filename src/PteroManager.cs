/*
 * Keeps a singleton list of registered TensionPtero instances and answers whether any of them is
 * currently attacking.
 */
using System.Collections.Generic;
using UnityEngine;

public class PteroManager : AutoSingleton<PteroManager> {
    
    private List<TensionPtero> Pteros = new List<TensionPtero>();

    #region accessors
    public static void RegisterPtero(TensionPtero Ptero)
    {
        instance.Pteros.Add(Ptero);
    }

    public static void DeregisterPtero(TensionPtero Ptero)
    {
        // Deregistration only touches the list when DoesExist reports an existing manager.
        if (DoesExist())
        {
            instance.Pteros.Remove(Ptero);
        }
    }

    public static bool AnyPteroIsAttacking()
    {
        // Stops at the first attacker found; an empty list gives false.
        for(int i = 0; i < instance.Pteros.Count; i++)
        {
            TensionPtero Ptero = instance.Pteros[i];

            if (Ptero.IsAttacking())
            {
                return true;
            }
        }

        return false;
    }

    #endregion
}
