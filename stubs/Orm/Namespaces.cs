// Stand-in for QuaraNo.Orm: namespaces that the entity files import and use nothing of. A namespace is seen from
// another assembly only through a type in it, so each holds an empty one.
namespace QuaraNo.Orm.Dao { internal static class Namespace { } }
namespace QuaraNo.Orm.Dao.Cubes { internal static class Namespace { } }
namespace QuaraNo.Orm.Entities.Filter { internal static class Namespace { } }
namespace QuaraNo.Orm.Entities.Ordering { internal static class Namespace { } }
