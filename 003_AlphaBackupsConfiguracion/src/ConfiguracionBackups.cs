/*
 * Maps the ConfiguracionBackups section of the application configuration: timeout minutes, backup
 * folder, sender and error email addresses, machine name, and the two connection collections. The
 * static Configuracion property reads the section once and hands the same object to later callers.
 * Changes made through the setters are therefore visible everywhere in the process.
 */
using System.Configuration;

namespace Alpha.Backups.Configuracion
{
    public class ConfiguracionBackups : ConfigurationSection
    {
        private static ConfiguracionBackups conf = null;

        public static ConfiguracionBackups Configuracion
        {
            get
            {
                if (conf == null) 
                { 
                    // If the section is missing or of another type, the as-cast yields null. That
                    // null is not cached, so the next access tries to read the section again.
                    conf = ConfigurationManager.GetSection("ConfiguracionBackups") as ConfiguracionBackups;
                }
                return conf;
            }
        }

        [ConfigurationProperty("minutosTimeout", IsRequired = true)]
        public int MinutosTimeout
        {
            get { return (int)base["minutosTimeout"]; }
            set { base["minutosTimeout"] = value; }
        }

        [ConfigurationProperty("rutaArchivosBackup", IsRequired = true)]
        public string RutaArchivosBackup
        {
            get { return (string)base["rutaArchivosBackup"]; }
            set { base["rutaArchivosBackup"] = value; }
        }

        [ConfigurationProperty("direccionEmailDesde", IsRequired = true)]
        public string DireccionEmailDesde
        {
            get { return (string)base["direccionEmailDesde"]; }
            set { base["direccionEmailDesde"] = value; }
        }

        [ConfigurationProperty("direccionEmailErrores", IsRequired = true)]
        public string DireccionEmailErrores
        {
            get { return (string)base["direccionEmailErrores"]; }
            set { base["direccionEmailErrores"] = value; }
        }

        [ConfigurationProperty("nombreEquipo", IsRequired = true)]
        public string NombreEquipo
        {
            get { return (string)base["nombreEquipo"]; }
            set { base["nombreEquipo"] = value; }
        }

        /// <summary>
        /// There is no setter: callers change the connections through the collection's own Add and
        /// Remove.
        /// </summary>
        [ConfigurationProperty("conexionesSql")]
        public ConexionesSql ConexionesSql
        {
            get { return (ConexionesSql)base["conexionesSql"]; }
        }

        [ConfigurationProperty("conexionesAccess")]
        public ConexionesAccess ConexionesAccess
        {
            get { return (ConexionesAccess)base["conexionesAccess"]; }
        }
    }
}
