/*
 * Holds an array of posts; Amount counts a null array as zero posts.
 */
namespace Sticky.Utils.Weave
{
    public class FeedData
    {
        private PostData[] posts;

        public FeedData(PostData[] posts)
        {
            this.posts = posts;
        }

        public PostData[] Posts { get { return posts; } }
        public int Amount { get { return posts == null ? 0 : posts.Length; } }

        public override string ToString()
        {
            // Posts is formatted as the array's type name, so only Amount shows how many posts
            // there are.
            return string.Format("[FeedData: Posts={0}, Amount={1}]", Posts, Amount);
        }
    }
}
