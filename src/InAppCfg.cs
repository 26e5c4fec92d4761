/// <summary>
/// In-app purchase entry holding a price, a store product ID, a gold-pack flag, and the gold amount
/// kept as an int ACValue.
/// </summary>
public class InAppCfg {
    public float price;
    public ACValue goldValue;
    public string storeProductID;
    public bool isGoldPack = true;

    public InAppCfg(float price, int goldVal, string storeProductID, bool isGoldPack = true)
    {
        this.price = price;
        this.goldValue = ACValue.Create<int>(goldVal);
        this.storeProductID = storeProductID;
        this.isGoldPack = isGoldPack;
    }
}
