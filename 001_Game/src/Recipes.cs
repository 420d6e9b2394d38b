/// <summary>
/// JSON shape for recipes that turn two object ids into a result id and amount.
/// </summary>
[System.Serializable]
public class Recipes
{
    public string id_ob1;
    public string id_ob2;
    public string id_ob_result;
    public int result_amount;
}

[System.Serializable]
public class RecipesJson
{
    public Recipes[] recipes;
}
