/*
 * Serializable JSON shapes for inventory: object definitions with id, info and name, and the owned
 * objects as id and amount pairs; CurrentInventory is the form stored inside CurrentGameStatus.
 */
using System.Collections.Generic;

[System.Serializable]
public class inventoryObject
{
    public string id;
    public string info;
    public string name;
}

[System.Serializable]
public class myInventory
{
    public List<inventoryObject> object_inventory;
}

[System.Serializable]
public class currentInvObject
{
    public string id;
    public int amount;
}

[System.Serializable]
public class CurrentInventory
{
    public List<currentInvObject> current_objects;
}
