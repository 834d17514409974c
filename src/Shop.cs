/*
 * Kinds of shop goods (ShopItem.itemType).
 */
public class Shop
{
    public enum SHOP_TYPE
    {
        Energy,
        Solution,
        Gem,
        SPECIAL_ITEM
    }
}
