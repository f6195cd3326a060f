/*
 * Serializable shapes for the shop catalogue: lists of luxury and food items, each with a name,
 * file name, price and duration, with idx kept out of serialization.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using ZBTexasPoker;

[Serializable]
public class SellableItemData
{
    public string name;
    public string filename;
    public long price;
    [NonSerialized]
    public int idx;
    public int duration;
}
[Serializable]
public class ShopConfigration
{
    public SellableItemData[] luxuries;
    public SellableItemData[] food;
}
