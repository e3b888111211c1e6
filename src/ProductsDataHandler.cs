using System.Collections.Generic;

/// <summary>
/// Configuration handler for the products (productsList)
/// </summary>
public class ProductsDataHandler : ConfigHandler
{
    private Dictionary<string, ProductData> productsById;

    public List<ProductData> Products { get; private set; }

    public override void OnConfigFileProcessed()
    {
        productsById = new Dictionary<string, ProductData>();
        Products = new List<ProductData>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("productsList", false);
        foreach (ConfigurationRow row in rows)
        {
            ProductData product = new ProductData();
            product.ID = row.GetString("id");
            product.ProductId = row.GetInt("productId");
            product.Amount = row.GetInt("amount");
            product.PurchasePrice = row.GetInt("price");
            product.PurchaseCurrency = row.GetString("currency");
            product.PurchaseImage = row.GetString("image");
            product.ShopSection = row.GetString("shopSection");
            product.FreePercentage = row.GetInt("freePercentage");
            productsById.Add(product.ID, product);
            Products.Add(product);
        }
    }

    public ProductData GetProductData(string id)
    {
        ProductData product = null;
        if (id != null)
        {
            productsById.TryGetValue(id, out product);
        }
        return product;
    }
}
