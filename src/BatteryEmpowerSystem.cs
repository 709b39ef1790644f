/*
 * Passive weapon that, while enabled, hooks the game's damage-modify event and scales every damage
 * passing through it by 1 + damageBoost, so 0.2 gives 1.2 times.
 */
using UnityEngine;

public class BatteryEmpowerSystem : PlayerWeapon
{
    public float damageBoost = 0.2f;

    private void OnEnable()
    {
        GameController.instance.onDamageModify += ModifyDamage;
    }

    private void OnDisable()
    {
        GameController.instance.onDamageModify -= ModifyDamage;        
    }

    void ModifyDamage(object modifier, DamageData damageData)
    {
        damageData.damage *= 1 + damageBoost;
    }

    public override bool isPassive()
    {
        return true;
    }
}
