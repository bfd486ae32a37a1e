using Horizon.XmlRpc.Client;
using Horizon.XmlRpc.Core;

namespace com.evrivo.lib.OdooQuareVan
{
    /// <summary>
    /// Définition des méthodes Xml/Rpc
    /// Voir https://www.odoo.com/documentation/15.0/developer/misc/api/odoo.html
    /// </summary>
    public interface IOdooXmlRpcService
	{
		/// <summary>
		/// Démarre le service
		/// </summary>
		/// <returns>La réponse du serveur</returns>
		[XmlRpcMethod("start")]
		XmlRpcStruct Start();

		/// <summary>
		/// Envois la requete version au serveur. Permet de tester la connection au serveur.
		/// </summary>
		/// <returns>La réponse du serveur</returns>
		[XmlRpcMethod("version")]
		XmlRpcStruct Version();

		/// <summary>
		/// Vérifie les identifiants de connection au serveur
		/// </summary>
		/// <param name="db">Nom de la base de donnée</param>
		/// <param name="username">Utilisateur</param>
		/// <param name="password">Mot de passe et/ou clé d'api</param>
		/// <param name="user_agent_env">Argument requis par le serveur, pas actuellement utilisé.</param>
		/// <returns>L'identifiant de l'utilisateur si la connection est acceptée.</returns>
		[XmlRpcMethod("authenticate")]
		int Authenticate(string db, string username, string password, string user_agent_env);

		#region SQL fetch
		/// <summary>
		/// Execute la requete donnée a Odoo en tant que requet sql.
		/// Utile pour les requetes sql avancés qui ne peuvent pas passer par les requetes xmlrpc classiques.
		/// </summary>
		/// <param name="db">Nom de la base de données</param>
		/// <param name="userid">Identifiant de l'utilisateur</param>
		/// <param name="password">Mot de passe ou clé d'api</param>
		/// <param name="query">La requet SQL a executer.</param>
		/// <returns>Résultats</returns>
		[XmlRpcMethod("execute_fetchall")]
		object Sql(string db, int userid, string password, string query);
		#endregion

        #region Execute KW
        /// <summary>
        /// Execute la requete donnée.
        /// </summary>
        /// <param name="db">Nom de la base de données</param>
        /// <param name="userid">Identifiant de l'utilisateur</param>
        /// <param name="password">Mot de passe ou clé d'api</param>
        /// <param name="model_name">Entité odoo ciblé ex: res.users</param>
        /// <param name="methode_name">Méthode odoo a executer ex: fields_get</param>
        /// <returns>Résultat de la requête</returns>
        [XmlRpcMethod("execute_kw")]
        object ExecuteKw(string db, int userid, string password, string model_name, string methode_name);

        /// <summary>
        /// Execute la requete donnée.
        /// </summary>
        /// <param name="db">Nom de la base de données</param>
        /// <param name="userid">Identifiant de l'utilisateur</param>
        /// <param name="password">Mot de passe ou clé d'api</param>
        /// <param name="model_name">Entité odoo ciblé ex: res.users</param>
        /// <param name="methode_name">Méthode odoo a executer ex: fields_get</param>
        /// <param name="parameters">Paramètre de la requete sous forme IEnumerable</param>
        /// <returns>Résultat de la requête</returns>
        [XmlRpcMethod("execute_kw")]
        object ExecuteKw(string db, int userid, string password, string model_name, string methode_name, object[] parameters);

        /// <summary>
        /// Execute la requete donnée. 
        /// </summary>
        /// <param name="db">Nom de la base de données</param>
        /// <param name="userid">Identifiant de l'utilisateur</param>
        /// <param name="password">Mot de passe ou clé d'api</param>
        /// <param name="model_name">Entité odoo ciblé ex: res.users</param>
        /// <param name="methode_name">Méthode odoo a executer ex: fields_get</param>
        /// <param name="parameters">Paramètre de la requete sous forme IEnumerable</param>
        /// <param name="keywordsParameters">Paramètres nommés de la requete sous forme XmlRpcStruct</param>
        /// <returns>Résultat de la requête</returns>
        [XmlRpcMethod("execute_kw")]
		object ExecuteKw(string db, int userid, string password, string model_name, string methode_name, object[] parameters, XmlRpcStruct keywordsParameters);
        #endregion
    }
}
