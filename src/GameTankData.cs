using UnityEngine;


public class GameTankData
{
    // ***** Game Tank Data ***** //
    // tank name
    public string TankName;
    // tank object prefab name
    public string TankObjectName;
    // tank cost
    public int TankCost;
    // tank hit points
    public int TankHitPoint;
    // max hp of tank
    public int TankMaxHitpoint;
    // tank move speed in int
    public int TankMoveSpeed;
    /// <summary>
    /// Attack value. It is saved and parsed like the other integer fields.
    /// </summary>
    public int TankAtk;
    // tank power (hit points)
    public int TankPower;
    // how far a tank can attack by distacne
    public int TankRange;

    /// <summary>
    /// _name and _nameobj are separate here, but sortTankData passes the same value for both.
    /// </summary>
    public GameTankData(string _name, string _nameobj, int _cost, int _hp, int _maxhp, int _speed, int _atk, int _power, int _range)
    {
        TankName = _name;
        TankObjectName = _nameobj;
        TankCost = _cost;
        TankHitPoint = _hp;
        TankMaxHitpoint = _maxhp;
        TankMoveSpeed = _speed;
        TankAtk = _atk;
        TankPower = _power;
        TankRange = _range;
    }
}
