/*
 * Holds the Access connections of the configuration as a keyed collection of conexion elements,
 * keyed by database name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Configuration;

namespace Alpha.Backups.Configuracion
{
    [ConfigurationCollection(typeof(ConexionAccess), AddItemName = "conexion", CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class ConexionesAccess : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new ConexionAccess();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The key is the database name, so two entries with the same name share one key. An
            // element of another type makes the as-cast null, and this line then throws.
            return (element as ConexionAccess).NombreDB;
        }

        public void Add(ConexionAccess conexion)
        {
            this.BaseAdd(conexion);
        }

        public void Remove(ConexionAccess conexion)
        {
            this.BaseRemove(conexion.NombreDB);
        }

        public new IEnumerator GetEnumerator()
        {
            return base.GetEnumerator();
        }
    }
}
