namespace Torletra.Json.Services
{
    /// <summary>The simple policy as a policy update (PATCH) sends it.</summary>
    public class SimplePolicyPut : MiteRen.v2.Data.SimplePolicy
    {
    }
}
