/*
 * Maps the link between a product template and one attribute (product.template.attribute.line),
 * listing the values chosen for it.
 */
using System.Collections.Generic;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Product
{
    [ModelName("product.template.attribute.line")]
    public class ProductAttributeLine : OdooWithoutNameEntity
    {
        [ModelField("display_name", EOdooFielType.VALUE)]
        public string DisplayName { get; set; }

        [ModelField("product_tmpl_id", EOdooFielType.JOIN)]
        public int TemplateId { get; set; }
        [ModelField("attribute_id", EOdooFielType.JOIN)]
        public int AttributeId { get; set; }
        /// <summary>
        /// The lowercase name valueIds is what One2ManyProperty below quotes, so both must change
        /// together.
        /// </summary>
        [ModelField("value_ids", EOdooFielType.VALUE)]
        public int[] valueIds { get; set; }
        /// <summary>
        /// This has no initializer, so Values is null on a new instance until it is assigned.
        /// </summary>
        [One2ManyProperty("valueIds")]
        public IEnumerable<ProductAttributeValue> Values { get; set; }
    }
}
