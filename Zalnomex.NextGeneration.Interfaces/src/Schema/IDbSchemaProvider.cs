using System;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// The IDbSchemaProvider interface is an interface that determines the behavior of the classes 
    /// used for extracting database schema information.
    /// </summary>
    public interface IDbSchemaProvider
    {
        /// <summary>
        /// Property for the database schema provider to hold the Connection String.
        /// </summary>
        string OleDbConnectionString { get; set; }

        /// <summary>
        /// This method will set the database connection string and the settings for the provider.
        /// </summary>
        void SetProviderSpecificInformation(IDatabase databaseSchema, IProject projectCurrent);
    }
}
