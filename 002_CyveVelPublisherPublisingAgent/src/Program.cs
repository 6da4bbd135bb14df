using CyveVel.Publisher.PublisingAgent.Helper;

namespace CyveVel.Publisher.PublisingAgent;

public class Program
{
    public static void Main(string[] args)
    {
        // Brings an older agent database up to date before the worker reads it.
        SQLiteHelper.UpdateDB();
        Host.CreateDefaultBuilder(args)
            .ConfigureServices(services => services.AddHostedService<SignalRClientService>())
            .Build()
            .Run();
    }
}
