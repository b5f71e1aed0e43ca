using System;
using System.Linq;

namespace LSAController.Ejemplo
{
    /// <summary>
    /// Grants rights to an account with SetRights, then prints the rights GetRights returns.
    /// Usage: LSAControllerEjemplo.exe account right [right ...]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Uso: LSAControllerEjemplo.exe cuenta derecho [derecho ...]");
                return 2;
            }
            var lsa = new LocalSecurityAuthorityController();
            try
            {
                lsa.SetRights(args[0], args.Skip(1).ToList());
                foreach (string derecho in lsa.GetRights(args[0]))
                {
                    Console.WriteLine(derecho);
                }
                return 0;
            }
            catch (ApplicationException ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
