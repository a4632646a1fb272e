/*
 * Declares contracts for query objects that render themselves as a URL, for keyed query parameters
 * and for results carrying a title, content and URL, along with enums of option values.
 */
using System;

namespace Renlavio.Phone.Google
{
    #region Interfaces
    public interface IGoogleQuery
    {
        String ToUrl();
    }
    /// <summary>
    /// The key and the value text are exposed apart from the combined parameter string, so callers
    /// can use either form.
    /// </summary>
    public interface IQueryParameter
    { 
        String Key { get; }
        String GetValueAsString();
        String GetQueryParameter();
    }
    public interface IGoogleResult
    {
        String Title { get; set; }
        String Content { get; set; }
        String Url { get; set; }


    }
    #endregion
    public enum BookQueryType { all_books, fullview } 
    public enum DuplicateContentFilterLookup { FilterOff, FilterOn }
    /// <summary>
    /// The names are lowercase, so ToString returns them in exactly that spelling.
    /// </summary>
    public enum ImageSize { icon, small, medium, large, xlarge, xxlarge, huge}
    public enum ImageType { face, photo, clipart, lineart}
    public enum ImageColor {black, blue, brown, gray, green, orange, pink, purple,red, teal, white, yellow}    
    public enum ImageColorization { gray, color}
    public enum ImageFileType { jpg, png, gif, bmp}
    /// <summary>
    /// Only the first member is numbered, so the rest take 1 through 4 in declaration order.
    /// </summary>
    public enum ImageRights { cc_publicdomain = 0, cc_attribute, cc_sharealike, cc_noncommerical, cc_nonderived}
    public enum LocalListingType { blended, kmlonly, localonly}
    public enum NewsTopic {h,w,b,n,t,el,p,e,s,m }
    public enum ResultSetSize { small, large}
    public enum ResultsOrder { relevance, date}
    public enum SearchSafetyLookup{ active, moderate, off}
    public enum TranslateResponseFormat { html ,text}

}
