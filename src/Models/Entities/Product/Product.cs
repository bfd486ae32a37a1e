/*
 * Maps an Odoo product variant (product.product) with many custom Studio fields. It links up to
 * its ProductTemplate, its ProductCategory, and the Studio records StudioConicite, StudioHead and
 * StudioDecoupe, each as an id plus a many-to-one object. Other joins, such as units, complexe,
 * centilisation and gaufrage, stay bare ids. Its bills of materials and variant values are
 * one-to-many collections that start empty.
 */
using System.Collections.Generic;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Product
{
    using Mrp;
    using Studio;
    using Stock;

    [ModelName("product.product")]
    public class Product : OdooEntity
    {
        /// <summary>
        /// Defaults to true, so a newly built product counts as active before any value is
        /// assigned.
        /// </summary>
        [ModelField("active", EOdooFielType.VALUE)]
        public bool Active { get; set; } = true;
        [ModelField("display_name", EOdooFielType.VALUE)]
        public string DisplayName { get; set; }
        [ModelField("categ_id", EOdooFielType.JOIN)]
        public int CategoryId { get; set; }
        [Many2OneProperty("CategoryId")]
        public ProductCategory ProductCategory { get; set; }
        [ModelField("uom_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureId { get; set; }
        [ModelField("uom_po_id", EOdooFielType.JOIN)]
        public int UnityOfMeasureBuyId { get; set; }
        [ModelField("x_studio_complexe", EOdooFielType.JOIN)]
        public int ComplexeId { get; set; }
        [ModelField("x_studio_many2one_field_274tE", EOdooFielType.JOIN)]
        public int MentionFiscaleId { get; set; }
        [ModelField("x_studio_crd", EOdooFielType.VALUE)]
        public bool CrdPF { get; set; }
        [ModelField("sale_ok", EOdooFielType.VALUE)]
        public bool SaleOk { get; set; }
        [ModelField("purchase_ok", EOdooFielType.VALUE)]
        public bool PurchaseOk { get; set; }
        /// <summary>
        /// Contact ids kept as an array, with no typed collection paired to them.
        /// </summary>
        [ModelField("x_studio_contact_lie", EOdooFielType.VALUE)]
        public int[] LinkedContacts { get; set; }
        [ModelField("product_template_variant_value_ids", EOdooFielType.VALUE)]
        public int[] VarianteValueIds { get; set; }
        /// <summary>
        /// Resolves to template-level values (ProductVarianteValue), not directly to
        /// ProductAttributeValue.
        /// </summary>
        [One2ManyProperty("VarianteValueIds")]
        public IEnumerable<ProductVarianteValue> VarianteValues { get; set; } = new List<ProductVarianteValue>();
        [ModelField("product_tmpl_id", EOdooFielType.JOIN)]
        public int TemplateId { get; set; }
        [Many2OneProperty("TemplateId")]
        public ProductTemplate Template { get; set; }
        [ModelField("x_studio_lien_sharepoint", EOdooFielType.VALUE)]
        public string LienSharePoint { get; set; }
        [ModelField("x_studio_num_de_bat", EOdooFielType.VALUE)]
        public string BatNumber { get; set; }
        [ModelField("x_studio_specifique_client", EOdooFielType.VALUE)]
        public bool ClientSpecific { get; set; }
        [ModelField("bom_ids", EOdooFielType.VALUE)]
        public int[] NomenclatureIds { get; set; }
        [One2ManyProperty("NomenclatureIds")]
        public IEnumerable<Nomenclature> Nomenclatures { get; set; } = new List<Nomenclature>();
        /// <summary>
        /// The id properties here use an Id prefix, and each Many2OneProperty must quote that exact
        /// name.
        /// </summary>
        [ModelField("x_studio_conicite", EOdooFielType.JOIN)]
        public int IdConicite { get; set; }
        [Many2OneProperty("IdConicite")]
        public StudioConicite Conicite { get; set; }
        [ModelField("x_studio_tete", EOdooFielType.JOIN)]
        public int IdTypeTete { get; set; }
        [Many2OneProperty("IdTypeTete")]
        public StudioHead TypeTete { get; set; }
        [ModelField("x_studio_decoupe", EOdooFielType.JOIN)]
        public int IdDecoupe { get; set; }
        [Many2OneProperty("IdDecoupe")]
        public StudioDecoupe Decoupe { get; set; }
        /// <summary>
        /// Height, Step and LaizeSF are ints, while NomenclatureLine stores its Laize as a double.
        /// </summary>
        [ModelField("x_studio_hauteur", EOdooFielType.VALUE)]
        public int Height { get; set; }
        [ModelField("x_studio_pas_dimpression", EOdooFielType.VALUE)]
        public int Step { get; set; }
        [ModelField("x_studio_laize_semi_fini", EOdooFielType.VALUE)]
        public int LaizeSF { get; set; }
        /// <summary>
        /// PartnerId and CompanyId are nullable, so absent values stay null; the other int ids read
        /// 0 when unset.
        /// </summary>
        [ModelField("partner_id", EOdooFielType.JOIN)]
        public int? PartnerId { get; set; }
        [ModelField("packaging_ids", EOdooFielType.VALUE)]
        public int[] PackagingIds { get; set; }
        [ModelField("company_id", EOdooFielType.JOIN)]
        public int? CompanyId { get; set; }
        [ModelField("x_studio_centilisation", EOdooFielType.JOIN)]
        public int CentilisationId { get; set; }
        [ModelField("x_studio_gaufrage", EOdooFielType.JOIN)]
        public int GaufrageId { get; set; }
        /// <summary>
        /// Type and Tracking hold Odoo selection keys as strings.
        /// </summary>
        [ModelField("type", EOdooFielType.VALUE)]
        public string Type { get; set; }
        [ModelField("tracking", EOdooFielType.VALUE)]
        public string Tracking { get; set; }
        /// <summary>
        /// These custom flags and counts default to false and 0 on a new instance.
        /// </summary>
        [ModelField("x_studio_semi_fini_generique", EOdooFielType.VALUE)]
        public bool IsGenericHalfProduct { get; set; }
        [ModelField("x_studio_qte_par_uc", EOdooFielType.VALUE)]
        public int QuantiteUniteConditionement { get; set; }
        [ModelField("x_studio_taux_de_couverture", EOdooFielType.VALUE)]
        public double TauxCouverture { get; set; }
    }
}
