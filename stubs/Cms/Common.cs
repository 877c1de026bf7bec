// Stand-in for QuaraNo.Cms.Common (the CMS's models): the account handed to the library, and a pager.
namespace QuaraNo.Cms.Common
{
	public interface iAccountModel
	{
		uint Id { get; }
	}

	public interface iPagerModel
	{
		/// <summary>The page to read, from 0.</summary>
		int PageIndex { get; }

		/// <summary>Rows a page; 0 reads all.</summary>
		int PageSize { get; }
	}
}
