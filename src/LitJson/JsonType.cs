/*
 * Kinds of JSON value; None is 0, the default for unset fields.
 */
namespace LitJson
{
    public enum JsonType {
    	None,
    
    	Object,
    	Array,
    	String,
    	Int,
    	Long,
    	Double,
    	Single,
    	Boolean
    }
}
