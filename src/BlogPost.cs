/*
 * Plain data holders: a post's rendered body and description HTML, its source file, image URL,
 * title and topic, plus a filename with an ordering number for paging.
 */
namespace Blog
{
    public class PagedPostLink
    {
        public int Order {get;set;}
        public string Filename { get; set; } = "";
    }

    public class Post
    {
        public string DescriptionHtml { get; set; } = "";
        public string Html { get; set; } = "";
        public string File {get;set;} = "";
        public string ImageUrl { get; set; } = "";
        public string Title { get; set; } = "";
        public string Topic { get; set; } = "";
    }
}
